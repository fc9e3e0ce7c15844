/*
 * Calls DeleteNotifications on Awake and clears the paused flag; DeleteNotifications and the pause
 * and quit hooks have empty bodies.
 */
using UnityEngine ;
using Alsanor.Hex4 ;
using calmefen;

namespace Alsanor.Hex4 
{
    public class NotificationService : MonoBehaviour, INotificationService
    {
        private bool _paused = false;

        void Awake ()
        {
            DeleteNotifications ();
            _paused = false;
        }

        void OnApplicationQuit ()
        {
        }

        void OnApplicationPause (bool paused)
        {
        }

        private void DeleteNotifications()
        {
        }
    }
}
