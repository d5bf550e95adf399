// Stand-in for Android's launcher: the app project links this file in as its entry point, which hands the app's
// assembly to the console phone (stubs/Android Phone), which starts it as Android does and takes typed lines.
internal static class AndroidLauncher
{
    private static int Main() => Android.App.Phone.Run(typeof(AndroidLauncher).Assembly);
}
