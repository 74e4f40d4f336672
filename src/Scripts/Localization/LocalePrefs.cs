/*
 * Keeps the locale the UI uses now in memory, apart from the saved preference in
 * CustomPlayerPrefs. Writing the preference leaves the locale in use alone until a Logout event,
 * when OnNewSession copies the saved value over and observers are notified if it differs.
 */
using System.Collections.Generic;
using Assets.Dependencies;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Serialization;

namespace Assets.Scripts.Localization
{
    /// <summary>
    /// The locale in use and the one chosen in the settings. A choice is saved at once and takes effect
    /// with the next session; observers hear of every change of the locale in use.
    /// </summary>
    public class LocalePrefs : SimpleSingleton<LocalePrefs>
    {
        public const string LOCALE_KEY = "locale";

        private readonly List<IObserver> _observers = new List<IObserver>();
        private string _currentLocale;

        protected LocalePrefs()
        {
            _currentLocale = CurrentLocaleFromPrefs;
            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.Logout, OnNewSession);
        }

        public string CurrentLocale
        {
            get { return _currentLocale; }
            set
            {
                // Assigning the same value is ignored, so a logout with an unchanged preference
                // notifies no one.
                if (_currentLocale == value)
                {
                    return;
                }
                _currentLocale = value;
                // Iterates a copy so an observer may remove itself inside Notify without breaking
                // the loop.
                foreach (IObserver observer in _observers.ToArray())
                {
                    observer.Notify();
                }
            }
        }

        public string CurrentLocaleFromPrefs
        {
            // With nothing saved this reads DEFAULT_LOCALE, "en".
            get { return CustomPlayerPrefs.GetString(LOCALE_KEY, LocaleConst.DEFAULT_LOCALE); }
            set
            {
                CustomPlayerPrefs.SetString(LOCALE_KEY, value);
                CustomPlayerPrefs.Save();
            }
        }

        public void RegisterObserver(IObserver observer)
        {
            // Duplicates are skipped, so each observer hears a change once.
            if (!_observers.Contains(observer))
            {
                _observers.Add(observer);
            }
        }

        public void RemoveObserver(IObserver observer)
        {
            _observers.Remove(observer);
        }

        private void OnNewSession(CustomObject unused)
        {
            CurrentLocale = CurrentLocaleFromPrefs;
        }
    }
}
