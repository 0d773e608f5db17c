/*
 * A window that can be opened and closed.
 */
namespace Assets.Scripts.Components.UI.Windows
{
    public interface IWindow
    {
        void Open();

        void Close();
    }
}
