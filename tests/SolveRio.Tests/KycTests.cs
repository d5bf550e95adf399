/*
 * Drives the verification (KYC) flow end to end through TestApp. Each test signs up a fresh user
 * and sends scripted steps such as "run", "tap", "type", "set", "date", "file", "ok" and "back" to
 * whatever screen is current. It then checks the screen's view model, the alert text, the phone's
 * current activity and views, and what TestApp.Backend stored under that email. ToSelectDoc leaves
 * the SelectDoc screen open, and UploadPassport must start from that screen, so the two are called
 * in that order. NewFile supplies every picked file, and Ok answers each alert and returns its
 * text for comparison.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Widget;
using SolveRio.ViewModels;
using SolveRio.ViewModels.Dashboard;
using SolveRio.ViewModels.KYC;
using SolveRio.ViewModels.Payout;
using Xunit;

namespace SolveRio.Tests
{
    /// <summary>Verification (KYC) jobs from the dashboard, through the KYC activities on the phone, against the backend.</summary>
    public class KycTests
    {
        /// <summary>Writes a 1x1 PNG (.png), a minimal PDF (.pdf) or text (other names) to a new temp folder, padded to <paramref name="size"/>.</summary>
        internal static string NewFile(string name, int size = 0)
        {
            // The choice rests on the extension alone: ".png" gets the embedded image bytes,
            // ".pdf" a header and end marker, and any other name four ASCII letters. The ID test
            // then expects the backend to record image/png and application/pdf for such files.
            var bytes = name.EndsWith(".png") ? Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==")
                : System.Text.Encoding.ASCII.GetBytes(name.EndsWith(".pdf") ? "%PDF-1.4\n%%EOF\n" : "text");
            // Array.Resize pads with zero bytes or cuts the array to the given length.
            // NewFile("big.png", 5000000) therefore keeps the PNG start and grows to 5,000,000
            // bytes, which is enough to trip the 3MB alert. A size of 0 or less leaves the content
            // unchanged.
            if (size > 0)
                Array.Resize(ref bytes, size);
            // Every call creates its own temp subdirectory, so two files with the same name never
            // overwrite each other and the path ends with exactly the given name.
            var path = Path.Combine(Directory.CreateTempSubdirectory("solverio-kyc-").FullName, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>Answers the oldest dialog with OK; returns its "title: message".</summary>
        internal static string Ok()
        {
            // The dialog is captured before "ok" is sent, since after the answer TestApp.Dialog
            // may be another dialog or none.
            var dialog = TestApp.Dialog;
            TestApp.Run("ok");
            // Returns null when no dialog was open. A dialog with no title yields its message
            // alone, such as "Document uploaded"; otherwise the result looks like "Upload: Upload
            // file size less than 3MB".
            return dialog == null ? null : string.IsNullOrEmpty(dialog.Title) ? dialog.Message : dialog.Title + ": " + dialog.Message;
        }

        /// <summary>Dashboard → KYCHelper → PersonalDetail (its activity) → AddressDetail → SelectDoc.</summary>
        static string ToSelectDoc()
        {
            // The returned email is the key for TestApp.Backend.Find in the callers.
            var email = TestApp.SignUp();
            TestApp.Run("run VerifyAccountCommand");
            TestApp.Screen<KYCHelperViewModel>();
            // The birth date is set through the picker opened by tapping edt_dob, not typed into
            // the field. The backend later holds it as "1990-05-03".
            TestApp.Run("run ContinueCommand", "type edt_first_name Anna", "type edt_last_name Berg", "tap edt_dob", "date 1990-05-03",
                "type spn_nationality German", "run ContinueCommand");
            var address = TestApp.Screen<AddressDetailViewModel>();
            TestApp.Run("set StreetNumberFlat Main St 1", "set Postcode 10115", "set City Berlin");
            // The country is chosen by executing SelectedCountryCommand with an entry from
            // CountryList rather than by a script step. First throws if no entry is named
            // "Germany".
            address.SelectedCountryCommand.Execute(address.CountryList.First(c => c.EnName == "Germany"));
            // This Continue saves the address and opens SelectDoc, which both UploadPassport and
            // the tests expect to be current.
            TestApp.Run("run ContinueCommand");
            return email;
        }

        /// <summary>SelectDoc → passport (the picked file handed over as its view does) → uploaded.</summary>
        static UploadPassportViewModel UploadPassport(string file)
        {
            // Must start on SelectDoc, as left by ToSelectDoc.
            TestApp.Run("tap btn_passport");
            var passport = TestApp.Screen<UploadPassportViewModel>();
            // The bytes are placed on the view model in place of going through the picker. The
            // picker commands are only checked for reaching their hooks, in the passport test.
            passport.PassportBytes = File.ReadAllBytes(file);
            TestApp.Run("run UploadPassportCommand");
            // The upload must end in this untitled alert. Ok also closes it, so the next step
            // finds no open dialog.
            Assert.Equal("Document uploaded", Ok());
            return passport;
        }

        [Fact]
        public void VerifyAccountSavesPersonalAndAddressDetailsThenOffersTheDocuments()
        {
            var email = ToSelectDoc();
            var saved = TestApp.Screen<SelectDocViewModel>().CurrentUser;
            var user = TestApp.Backend.Find(email);
            // The backend keeps nationality and country as ids, while the names the app holds are
            // checked on SelectDoc's CurrentUser below.
            Assert.Equal(("Anna", "Berg", "1990-05-03", 276L), (user.FirstName, user.LastName, user.Dob, user.NationalityId));
            Assert.Equal(("Main St 1", "10115", "Berlin", 276L), (user.Address, user.Postcode, user.City, user.CountryId));
            Assert.Equal(("German", "Germany"), (saved.Nationality.Nationality, saved.Country.EnName));
            // Fails the test if the phone recorded any error, even though every screen was
            // reached.
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void PassportIsPickedUploadedFetchedBackThenAddressProofFollows()
        {
            var email = ToSelectDoc();
            // Both picker commands only have to reach their hooks. The "back" then leaves the
            // passport screen, so UploadPassport can tap btn_passport afresh.
            Assert.Contains("[hook] ChooseFromLib()", TestApp.Run("tap btn_passport", "run ChooseFromLibCommand"));
            Assert.Contains("[hook] TakePhoto()", TestApp.Run("run TakePhotoCommand"));
            TestApp.Run("back");
            var file = NewFile("passport.png");
            Assert.True(UploadPassport(file).SaveContinueEnabled);
            // The backend must hold byte for byte what was read from the file.
            Assert.Equal(File.ReadAllBytes(file), TestApp.Backend.Find(email).Docs["passport"].Bytes);

            // Reopening the passport screen loads the stored document: PassportImage ends with
            // "files/" plus its id, and Continue is on without a new upload.
            TestApp.Run("back", "tap btn_passport");
            var again = TestApp.Screen<UploadPassportViewModel>();
            Assert.EndsWith("files/" + TestApp.Backend.Find(email).Docs["passport"].Id, again.PassportImage);
            Assert.True(again.SaveContinueEnabled);
            TestApp.Run("run SaveContinueCommand");
            // The passport route carries HasPassport true into the address-proof step; the ID card
            // route below carries false.
            Assert.True(TestApp.Screen<UploadAddProofViewModel>().KYCData.HasPassport);
            Assert.IsType<SolveRio.Droid.Views.KYC.UploadAddProofActivity>(Phone.CurrentActivity);
        }

        [Fact]
        public void IdFrontAndBackAreUploadedAfterTooBigAndWrongTypeAlerts()
        {
            var email = ToSelectDoc();
            // The "file" step hands over the picked file after btn_choose_lib opens the library.
            TestApp.Run("tap btn_idcard", "tap idfront_image", "tap btn_choose_lib", "file " + NewFile("front.png"), "tap btn_upload_front");
            Assert.Equal("Document uploaded", Ok());
            // 5,000,000 bytes is over the limit the alert names, so the pick is refused with an
            // alert titled "Upload".
            TestApp.Run("tap idback_image", "tap btn_choose_lib", "file " + NewFile("big.png", 5000000));
            Assert.Equal("Upload: Upload file size less than 3MB", Ok());
            // A .txt file is refused as a document type.
            TestApp.Run("tap btn_choose_lib", "file " + NewFile("notes.txt"));
            Assert.Equal("Doc Type: Please upload your Document Type", Ok());
            var id = TestApp.Screen<UploadIDViewModel>();
            // Neither refused pick is kept, so the back side still has no bytes.
            Assert.Null(id.IDBackBytes);

            TestApp.Run("tap btn_choose_lib", "file " + NewFile("back.pdf"), "tap btn_upload_back");
            Assert.Equal("Document uploaded", Ok());
            // A PDF back side shows the pdf_image drawable instead of a preview.
            var back = (ImageView)Phone.CurrentActivity.Views.First(v => v.IdName == "idback_image");
            Assert.Equal(SolveRio.Droid.Resource.Drawable.pdf_image, back.ImageResource);
            Assert.True(id.SaveContinueEnabled);
            var docs = TestApp.Backend.Find(email).Docs;
            Assert.Equal(("image/png", "application/pdf"), (docs["idfront"].ContentType, docs["idback"].ContentType));

            // A side picked again and not uploaded keeps Continue off after the other side's upload.
            TestApp.Run("tap idfront_image", "tap btn_choose_lib", "file " + NewFile("front2.png"),
                "tap idback_image", "tap btn_choose_lib", "file " + NewFile("back2.png"), "tap btn_upload_front", "ok");
            // Both sides were re-picked but only the front was uploaded, so the back is still
            // pending and Continue stays off.
            Assert.False(id.SaveContinueEnabled);
            // The front is picked a third time and the pending back is uploaded, which now leaves
            // the front pending.
            TestApp.Run("tap idfront_image", "tap btn_choose_lib", "file " + NewFile("front3.png"), "tap btn_upload_back", "ok");
            Assert.False(id.SaveContinueEnabled);
            // Uploading the pending front leaves no side waiting, so Continue turns on.
            TestApp.Run("tap btn_upload_front", "ok");
            Assert.True(id.SaveContinueEnabled);

            TestApp.Run("tap btn_continue");
            // Continuing from the ID card sends HasPassport false to the address-proof step.
            Assert.False(TestApp.Screen<UploadAddProofViewModel>().KYCData.HasPassport);
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void AddressProofAndSelfieAreUploadedAndSubmittedAndTheDashboardFollowsTheReview()
        {
            var email = ToSelectDoc();
            UploadPassport(NewFile("passport.png"));
            // The address type is typed as "Bank statement", and the backend records it as
            // "bank_statement" both on the user and on the address document.
            TestApp.Run("run SaveContinueCommand", "type spn_address_type Bank statement", "tap btn_take_photo", "file " + NewFile("bill.png"), "tap btn_upload");
            Assert.Equal("Document uploaded", Ok());
            TestApp.Run("tap btn_continue");
            var selfie = TestApp.Screen<UploadSelfieViewModel>();
            // The selfie bytes are set directly, as with the passport.
            selfie.SelfieBytes = File.ReadAllBytes(NewFile("me.png"));
            TestApp.Run("run UploadSelfieCommand");
            Assert.Equal("Document uploaded", Ok());
            TestApp.Run("run SaveContinueCommand");
            TestApp.Screen<DocSubmittedViewModel>();
            var user = TestApp.Backend.Find(email);
            // Submitting sets KYC to "pending", records the passport, and stores "DE" for both
            // country and nationality from the details entered in ToSelectDoc.
            Assert.Equal(("pending", true, "DE", "DE", "bank_statement"), (user.Kyc, user.HasPassport, user.KycCountry, user.KycNationality, user.AddressProof));
            Assert.Equal("bank_statement", user.Docs["address"].DocType);

            TestApp.Run("run ContinueCommand");
            var dash = TestApp.Screen<DashBoardViewModel>();
            // While the review is pending, the dashboard shows a yellow message and Verify is off.
            Assert.Equal(("pending", "Yellow", false), (dash.KYCStatus.Data.KycStatus, dash.VerificationMessageColor, dash.VerifyEnabled));
            TestApp.Backend.SetKycStatus(email, "completed");
            // ProfileCommand reloads the status. After the backend switches to "completed", the
            // dashboard turns green and DemoModeEnabled comes on.
            TestApp.Run("run ProfileCommand");
            Assert.Equal(("completed", "Green", true), (dash.KYCStatus.Data.KycStatus, dash.VerificationMessageColor, dash.DemoModeEnabled));
            Assert.Empty(Phone.Errors);
        }

        [Fact]
        public void VerificationStatusFromTheDashboardShowsTheReviewAndRefusesANewAttemptWhilePending()
        {
            var email = TestApp.SignUp();
            // The review message set on the backend should appear unchanged on the helper screen.
            TestApp.Backend.SetKycStatus(email, "pending", "Your documents are being reviewed");
            TestApp.Run("run VerificationStatusCommand");
            var helper = TestApp.Screen<PayoutHelperViewModel>();
            Assert.Equal((true, "Verification status", false, "Your documents are being reviewed"),
                (helper.IsFromDashBoard, helper.PageTitle, helper.VerifyEnabled, helper.VerificationMessage));
            // Verify is refused while pending: the review message comes back as an alert, and the
            // helper screen stays open.
            TestApp.Run("run VerifyCommand");
            Assert.Equal("Your documents are being reviewed", Ok());
            TestApp.Screen<PayoutHelperViewModel>();
        }

        [Fact]
        public void RetryStatusOpensTheVerificationStatusOnceAndVerifyStartsKyc()
        {
            var email = TestApp.SignUp();
            // IsDoneForRetry is static state on BaseViewModel and lives across tests. It is reset
            // so the retry redirect can fire here whatever ran before.
            BaseViewModel.IsDoneForRetry = false;
            TestApp.Backend.SetKycStatus(email, "retry");
            // With status "retry", ProfileCommand opens the verification status helper from the
            // dashboard, with Verify enabled.
            TestApp.Run("run ProfileCommand");
            var helper = TestApp.Screen<PayoutHelperViewModel>();
            Assert.True(helper.IsFromDashBoard && helper.VerifyEnabled);
            // A second ProfileCommand stays on the dashboard, so the redirect happens only once.
            TestApp.Run("back", "run ProfileCommand");
            TestApp.Screen<DashBoardViewModel>();
            // Verify during "retry" starts KYC again at KYCHelper.
            TestApp.Run("run VerificationStatusCommand", "run VerifyCommand");
            TestApp.Screen<KYCHelperViewModel>();
        }

        [Fact]
        public void DetailsValidatorsRefuseEmptyAndPlaceholderFieldsAndNothingIsSaved()
        {
            var email = TestApp.SignUp();
            // The first Continue leaves KYCHelper. The second one reaches the personal-details
            // checks with every field empty.
            TestApp.Run("run VerifyAccountCommand", "run ContinueCommand", "run ContinueCommand");
            Assert.Equal("Please Enter Your First Name", Ok());
            // "Al" has two letters, which falls below the 3 to 30 range.
            TestApp.Run("type edt_first_name Al", "type edt_last_name Berg", "run ContinueCommand");
            Assert.Equal("First Name Should Be Between 3 to 30 Letters Only", Ok());
            TestApp.Run("type edt_first_name Anna", "run ContinueCommand");
            Assert.Equal("Please Enter A Valid Birth Date", Ok());
            TestApp.Run("tap edt_dob", "date 1990-05-03", "run ContinueCommand");
            Assert.Equal("Please Select Your Nationality", Ok());
            // No refused Continue has saved anything yet.
            Assert.Null(TestApp.Backend.Find(email).FirstName);

            // Picking the nationality completes the personal details and opens the address form,
            // where the city is left out.
            TestApp.Run("type spn_nationality German", "run ContinueCommand", "set StreetNumberFlat Main St 1", "set Postcode 10115", "run ContinueCommand");
            Assert.Equal("Please Enter City", Ok());
            TestApp.Run("set City Berlin", "run ContinueCommand");
            // Every field but the country is filled, so the form is refused and stays on
            // AddressDetail.
            Assert.Equal("Please Select Your Country", Ok());
            TestApp.Screen<AddressDetailViewModel>();
            Assert.Null(TestApp.Backend.Find(email).Address);
        }

        [Fact]
        public void SubmitWithoutTheDocumentsShowsTheServersMessageAndStays()
        {
            var email = TestApp.SignUp();
            // SelectDoc is opened directly, and every step is continued without an upload. The
            // last Continue submits, the server names every missing document, and the status stays
            // "no".
            TestApp.Run("open SelectDocViewModel", "tap btn_passport", "run SaveContinueCommand", "type spn_address_type Utility bill",
                "run SaveContinueCommand", "run SaveContinueCommand");
            Assert.Equal("Please upload: passport, address, selfie", Ok());
            TestApp.Screen<UploadSelfieViewModel>();
            Assert.Equal("no", TestApp.Backend.Find(email).Kyc);
        }
    }
}
