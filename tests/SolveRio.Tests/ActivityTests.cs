/*
 * Drives the KYC screens with TestApp script commands such as "open", "tap", "date", "file" and
 * "back", always starting from a fresh sign-up. It then checks the bound view model, the current
 * activity, the image views and the backend record. The checks pair script output (toasts, "is
 * disabled" lines) with property values, so both the view's reaction and the model's state are
 * verified. NewFile and Ok come from the statically imported KycTests.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Widget;
using SolveRio.Droid;
using SolveRio.Droid.Views.KYC;
using SolveRio.ViewModels.KYC;
using Xunit;
using static SolveRio.Tests.KycTests;

namespace SolveRio.Tests
{
    /// <summary>The KYC activities on the stand-in phone, each opened as the app opens it after sign-up.</summary>
    public class ActivityTests
    {
        /// <summary>
        /// Takes the first view on the current activity whose IdName matches and casts it to
        /// ImageView. It throws if nothing matches or the view is of another type, so it works only
        /// once the wanted screen is showing.
        /// </summary>
        static ImageView Image(string id) => (ImageView)Phone.CurrentActivity.Views.First(v => v.IdName == id);

        [Fact]
        public void PersonalDetailDatePickerSetsTheBirthDateAndRefusesFutureAndUnder18Dates()
        {
            TestApp.SignUp();
            TestApp.Run("run PersonalDetailCommand");
            var vm = TestApp.Screen<PersonalDetailViewModel>();
            Assert.IsType<PersonalDetailActivity>(Phone.CurrentActivity);
            // Each refused date sits just past one of the two limits, measured from today:
            // tomorrow is in the future, and today minus 17 years is under 18. Dates are written
            // yyyy-MM-dd for the "date" command.
            Assert.Contains("[toast] Please select a valid date", TestApp.Run("tap edt_dob", "date " + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd")));
            Assert.Contains("[toast] You must be 18 years old or above", TestApp.Run("tap edt_dob", "date " + DateTime.Today.AddYears(-17).ToString("yyyy-MM-dd")));
            // After both refusals Dob still holds the SelectDateLabel placeholder, so a refused
            // pick leaves the model unchanged.
            Assert.Equal(vm.SelectDateLabel, vm.Dob);

            TestApp.Run("tap edt_dob", "date 1990-05-03");
            // The pick 1990-05-03 is shown day-first as 03/05/1990, while FullDOB keeps the full
            // DateTime.
            Assert.Equal(("03/05/1990", new DateTime(1990, 5, 3)), (vm.Dob, vm.FullDOB));
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void SelectDocChoicesOpenThePassportOrTheIdUpload()
        {
            TestApp.SignUp();
            TestApp.Run("open SelectDocViewModel");
            Assert.IsType<SelectDocActivity>(Phone.CurrentActivity);
            TestApp.Run("tap btn_passport");
            Assert.True(TestApp.Screen<UploadPassportViewModel>().KYCData.HasPassport);
            // "back" returns to the choice screen so the second button is tapped from the same
            // place; HasPassport false marks the ID path.
            TestApp.Run("back", "tap btn_idcard");
            Assert.False(TestApp.Screen<UploadIDViewModel>().KYCData.HasPassport);
            Assert.IsType<UploadIDActivity>(Phone.CurrentActivity);
        }

        [Fact]
        public void UploadIdChooseFromLibraryWithAPngSetsTheFrontBytesExtensionAndPreview()
        {
            TestApp.SignUp();
            TestApp.Run("open UploadIDViewModel", "tap idfront_image", "tap btn_choose_lib");
            var file = NewFile("front.png");
            TestApp.Run("file " + file);
            var vm = TestApp.Screen<UploadIDViewModel>();
            // The chosen file's bytes must arrive unchanged as the front bytes.
            Assert.Equal(File.ReadAllBytes(file), vm.IDFrontBytes);
            Assert.Equal((".png", true), (vm.Extension, vm.UploadIDFrontEnabled));
            // A width of 1 shows the preview was decoded from the chosen file.
            Assert.Equal(1, Image("idfront_image").ImageBitmap.Width);
            // Only the front was chosen, so the back stays null.
            Assert.Null(vm.IDBackBytes);
        }

        [Fact]
        public void UploadAddProofUploadsAPdfUnderTheChosenType()
        {
            var email = TestApp.SignUp();
            TestApp.Run("open UploadAddProofViewModel", "type spn_address_type Utility bill", "tap btn_choose_lib", "file " + NewFile("bill.pdf"));
            var vm = TestApp.Screen<UploadAddProofViewModel>();
            // The spinner text "Utility bill" maps to the key utility_bill.
            Assert.Equal(("utility_bill", ".pdf", true), (vm.SelectedAddressType.Key, vm.Extension, vm.UploadAddProofEnabled));
            // A PDF gets the tick resource rather than a bitmap preview.
            Assert.Equal(Resource.Drawable.tick, Image("addproof_image").ImageResource);

            TestApp.Run("tap btn_upload");
            Assert.Equal("Document uploaded", Ok());
            Assert.True(vm.SaveContinueEnabled);
            var doc = TestApp.Backend.Find(email).Docs["address"];
            // The backend keeps the proof under "address", with the chosen type and a content type
            // that follows from the .pdf extension.
            Assert.Equal(("utility_bill", "application/pdf"), (doc.DocType, doc.ContentType));
        }

        [Fact]
        public void UploadButtonsFollowTheirFlagsAndAStoredPictureIsShownOnReturn()
        {
            var email = TestApp.SignUp();
            TestApp.Run("open UploadAddProofViewModel");
            // With no type or file chosen, both buttons refuse taps and the screen stays, as the
            // next assertion checks.
            Assert.Contains("#btn_continue is disabled", TestApp.Run("tap btn_continue"));
            Assert.Contains("#btn_upload is disabled", TestApp.Run("tap btn_upload"));
            Assert.IsType<UploadAddProofViewModel>(TestApp.Current);
            TestApp.Run("type spn_address_type Utility bill", "tap btn_choose_lib", "file " + NewFile("bill.pdf"), "tap btn_upload", "ok");
            TestApp.Run("open UploadAddProofViewModel");
            // Reopening after the upload shows the stored PDF as the empty_img_pdf resource.
            Assert.Equal("res:empty_img_pdf", Image("addproof_image").Describe());
            // A new picture for the stored document waits for its upload; the placeholder type is no type.
            TestApp.Run("tap btn_choose_lib", "file " + NewFile("bill.png"));
            Assert.Contains("#btn_continue is disabled", TestApp.Run("tap btn_continue"));
            TestApp.Run("open UploadAddProofViewModel", "type spn_address_type SELECT TYPE", "tap btn_continue");
            Assert.Equal("Information: Please Select Address Document Type", Ok());
            // A stored type that the list lacks counts as none.
            var nulls = TestApp.NullReferences;
            // The stored type is changed under a lock on the backend, the same lock the other
            // tests take when editing server state.
            lock (TestApp.Backend)
                TestApp.Backend.Find(email).Docs["address"].DocType = "lease";
            TestApp.Run("open UploadAddProofViewModel", "tap btn_choose_lib", "file " + NewFile("bill.png"));
            var proof = TestApp.Screen<UploadAddProofViewModel>();
            Assert.Equal((nulls, false, false), (TestApp.NullReferences, proof.UploadAddProofEnabled, proof.SaveContinueEnabled));

            TestApp.Run("open UploadIDViewModel", "tap idfront_image", "tap btn_choose_lib", "file " + NewFile("front.png"), "tap btn_upload_front", "ok");
            TestApp.Run("open UploadIDViewModel");
            // After a front ID upload, reopening shows the image by a URL under the API address
            // from SOLVERIO_API_URL.
            Assert.StartsWith(Environment.GetEnvironmentVariable("SOLVERIO_API_URL"), Image("idfront_image").Describe());
        }
    }
}
