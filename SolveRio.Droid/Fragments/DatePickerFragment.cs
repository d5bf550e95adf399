using System;
using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.Fragment.App;

namespace SolveRio.Droid.Fragments
{
    /// <summary>A date picker dialog opened on today's date; the chosen date goes to the handler given to NewInstance.</summary>
    public class DatePickerFragment : DialogFragment, DatePickerDialog.IOnDateSetListener
    {
        public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();

        private Action<DateTime> _dateSelectedHandler = delegate { };

        public static DatePickerFragment NewInstance(Action<DateTime> onDateSelected) =>
            new DatePickerFragment { _dateSelectedHandler = onDateSelected };

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var today = DateTime.Today;
            // DatePickerDialog months are 0-based.
            return new DatePickerDialog(Activity, this, today.Year, today.Month - 1, today.Day);
        }

        public void OnDateSet(DatePicker view, int year, int month, int dayOfMonth) =>
            _dateSelectedHandler(new DateTime(year, month + 1, dayOfMonth));
    }
}
