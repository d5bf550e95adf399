// Stand-in for MvvmCross (commands): MvxCommand, MvxCommand<T> and MvxAsyncCommand as System.Windows.Input.ICommand.
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    /// <summary>Shared part: can-execute check and its change event.</summary>
    public abstract class MvxCommandBase : IMvxCommand
    {
        public event EventHandler CanExecuteChanged;

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class MvxCommand : MvxCommandBase
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public override bool CanExecute(object parameter) => _canExecute?.Invoke() ?? true;

        /// <summary>The parameter is ignored.</summary>
        public override void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute();
        }
    }

    public class MvxCommand<T> : MvxCommandBase
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public override bool CanExecute(object parameter) => _canExecute?.Invoke(Cast(parameter)) ?? true;

        public override void Execute(object parameter)
        {
            var value = Cast(parameter);
            if (_canExecute?.Invoke(value) ?? true)
                _execute(value);
        }

        /// <summary>null → default(T); a T passes; anything else (e.g. a typed string) goes through Convert.ChangeType.</summary>
        private static T Cast(object parameter)
        {
            if (parameter == null)
                return default;
            if (parameter is T value)
                return value;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(parameter, target, CultureInfo.InvariantCulture);
        }
    }

    public class MvxAsyncCommand : MvxCommandBase, IMvxAsyncCommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        /// <summary>
        /// Nothing records whether a run is in progress, so this stays true while a task started by
        /// Execute is still running. By default, MvvmCross's async command refuses concurrent runs
        /// and reports false until that task ends.
        /// </summary>
        public override bool CanExecute(object parameter) => _canExecute?.Invoke() ?? true;

        /// <summary>Starts the task without waiting; a failure is written to the error console.</summary>
        public override void Execute(object parameter) =>
            ExecuteAsync(parameter).ContinueWith(t => Console.Error.WriteLine(t.Exception), TaskContinuationOptions.OnlyOnFaulted);

        public Task ExecuteAsync(object parameter = null) => CanExecute(parameter) ? _execute() : Task.CompletedTask;
    }
}
