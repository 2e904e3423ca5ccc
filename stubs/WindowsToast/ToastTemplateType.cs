// Stand-in for Windows.UI.Notifications.ToastTemplateType (Windows Runtime): the template the core uses.
namespace Windows.UI.Notifications
{
    public enum ToastTemplateType
    {
        ToastImageAndText02 = 1,
    }
}
