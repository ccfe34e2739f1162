/*
 * Satisfies the notification module interface with empty lifecycle hooks, so initialize, pause,
 * resume and quit do nothing.
 */
namespace Belravio
{
    public class FirebaseMessagingModule : NotificationModule
    {
        public void OnInitialize()
        {
        }

        public void OnPause()
        {
        }

        public void OnResume()
        {
        }

        public void OnQuit()
        {
        }
    }
}
