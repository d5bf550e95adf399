/*
 * Defines two payload-free MvvmCross messenger messages, LoginMessage and ShutDownMessage, each
 * handing only its sender to the MvxMessage base.
 */
using MvvmCross.Plugin.Messenger;

namespace SolveRio.Message
{
    public class LoginMessage : MvxMessage
    {
        public LoginMessage(object sender) : base(sender) { }
    }

    public class ShutDownMessage : MvxMessage
    {
        public ShutDownMessage(object sender) : base(sender) { }
    }
}
