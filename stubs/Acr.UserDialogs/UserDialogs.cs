// Stand-in for Acr.UserDialogs: IUserDialogs (Alert, ConfirmAsync), AlertConfig, ConfirmConfig and UserDialogs.Instance.
// Each dialog is printed as one console line, listed in UserDialogs.Pending and raised through UserDialogs.Shown,
// until a host (console phone or test) answers it.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public class AlertConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "OK";
        /// <summary>Run when the alert is answered.</summary>
        public Action OnAction { get; set; }
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "OK";
        public string CancelText { get; set; } = "Cancel";
    }

    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);
        IDisposable Alert(AlertConfig config);
        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);
    }

    /// <summary>A dialog on screen, waiting for an answer. Disposing it removes it unanswered.</summary>
    public sealed class PendingDialog : IDisposable
    {
        private readonly Action<bool> _onAnswer;

        internal PendingDialog(string kind, string title, string message, string okText, string cancelText, Action<bool> onAnswer)
        {
            Kind = kind;
            Title = title;
            Message = message;
            OkText = okText;
            CancelText = cancelText;
            _onAnswer = onAnswer;
        }

        /// <summary>"alert" or "confirm".</summary>
        public string Kind { get; }
        public string Title { get; }
        public string Message { get; }
        public string OkText { get; }
        /// <summary>Null for an alert.</summary>
        public string CancelText { get; }

        /// <summary>Taps OK (true) or Cancel (false). Only the first answer counts.</summary>
        public void Answer(bool ok)
        {
            if (UserDialogs.Remove(this))
                _onAnswer?.Invoke(ok);
        }

        public void Dispose() => UserDialogs.Remove(this);

        /// <summary>One line, e.g. <c>[confirm] Title: Message [Yes/No]</c>.</summary>
        public override string ToString()
        {
            var text = (Message ?? string.Empty).Replace("\r", string.Empty).Replace('\n', ' ');
            var buttons = CancelText == null ? OkText : OkText + "/" + CancelText;
            return $"[{Kind}] {(string.IsNullOrEmpty(Title) ? string.Empty : Title + ": ")}{text} [{buttons}]";
        }
    }

    /// <summary>Shows every dialog through <see cref="UserDialogs.Show"/> (console line, Pending list, Shown event).</summary>
    public class ConsoleUserDialogs : IUserDialogs
    {
        public IDisposable Alert(string message, string title = null, string okText = null) =>
            Alert(new AlertConfig { Message = message, Title = title, OkText = okText ?? "OK" });

        public IDisposable Alert(AlertConfig config)
        {
            var onAction = config.OnAction;
            return UserDialogs.Show(new PendingDialog("alert", config.Title, config.Message, config.OkText ?? "OK", null, _ => onAction?.Invoke()));
        }

        /// <summary>Completes with the answer (the awaiting code continues inside Answer); a cancelled token removes the dialog and cancels the task.</summary>
        public Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            var result = new TaskCompletionSource<bool>();
            var dialog = UserDialogs.Show(new PendingDialog("confirm", config.Title, config.Message, config.OkText ?? "OK",
                config.CancelText ?? "Cancel", ok => result.TrySetResult(ok)));
            cancelToken?.Register(() =>
            {
                dialog.Dispose();
                result.TrySetCanceled();
            });
            return result.Task;
        }
    }

    public static class UserDialogs
    {
        private static readonly List<PendingDialog> _pending = new List<PendingDialog>();
        private static readonly object _lock = new object();

        /// <summary>The dialogs service; a <see cref="ConsoleUserDialogs"/> unless replaced.</summary>
        public static IUserDialogs Instance { get; set; } = new ConsoleUserDialogs();

        /// <summary>Raised for every dialog shown, after it was printed and listed.</summary>
        public static event Action<PendingDialog> Shown;

        /// <summary>The unanswered dialogs, oldest first (a snapshot).</summary>
        public static IReadOnlyList<PendingDialog> Pending
        {
            get { lock (_lock) return _pending.ToArray(); }
        }

        /// <summary>Prints the dialog, lists it as pending and raises <see cref="Shown"/>.</summary>
        public static PendingDialog Show(PendingDialog dialog)
        {
            lock (_lock)
            {
                _pending.Add(dialog);
                Console.WriteLine(dialog.ToString());
            }
            Shown?.Invoke(dialog);
            return dialog;
        }

        internal static bool Remove(PendingDialog dialog)
        {
            lock (_lock) return _pending.Remove(dialog);
        }
    }
}
