/*
 * Registers an anonymous account on the server by device id and keeps the returned uid in
 * CustomPlayerPrefs. LateAwake loads any saved uid and sets the status to Waiting.
 * RegisterWithDeviceId accepts a request only while the status is Waiting, switches it to
 * InProgress, and starts a coroutine that posts the first name, last name and device id to the
 * registration URL. A reply with a numeric rc of 0 and a string uid replaces the uid and saves it.
 * Transport errors, parse failures and non-zero rc values are only logged, and the status returns
 * to Waiting in every case.
 */
using System.Collections;
using Assets.Scripts.Engine;
using Assets.Scripts.Log;
using Assets.Scripts.Serialization;
using UnityEngine;
using System;

namespace Assets.Scripts.ClientServerInteraction.Registration
{
    /// <summary>
    /// Обработчик регистрации
    /// </summary>
    public class RegistrationController : UnitySingleton<RegistrationController>
    {
        /// <summary>
        /// Null or empty means no uid, which is exactly what IsUidAvailable tests.
        /// </summary>
        private string _uid;

        #region Public members

        public enum RegistrationStatuses
        {
            Waiting,
            InProgress
        }

        /// <summary>
        /// UID
        /// </summary>
        public string Uid
        {
            get { return _uid; }
            // The setter changes memory only; prefs are written only when Save runs after a
            // successful registration reply.
            set { _uid = value; }
        }

        /// <summary>
        /// Доступен ли UID
        /// </summary>
        public bool IsUidAvailable
        {
            get
            {
                return !string.IsNullOrEmpty(_uid);
            }
        }

        /// <summary>
        /// Сеть
        /// </summary>
        public string Network
        {
            get
            {
                return "anonymous";
            }
        }

        public RegistrationStatuses RegistrationStatus { get; private set; }

        #endregion

        private void Load()
        {
            // Null when the key was never saved.
            _uid = CustomPlayerPrefs.GetString("RegistrationControllerUid", null);
        }

        private void Save()
        {
            // A null uid is not written, so a previously stored value stays.
            if (_uid != null)
            {
                CustomPlayerPrefs.SetString("RegistrationControllerUid", _uid);
            }
        }

        protected override void LateAwake()
        {
            base.LateAwake();

            Load();
            RegistrationStatus = RegistrationStatuses.Waiting;
        }

        public void RegisterWithDeviceId(string firstName, string lastName)
        {
            // Calls are ignored while a request runs, so at most one registration is in flight.
            if (RegistrationStatus != RegistrationStatuses.Waiting)
            {
                return;
            }

            RegistrationStatus = RegistrationStatuses.InProgress;

            StartCoroutine(RegisterWithDeviceIdCoroutine(firstName, lastName));
        }

        private IEnumerator RegisterWithDeviceIdCoroutine(string firstName, string lastName)
        {
            var form = new WWWForm();
            form.AddField("first_name", firstName);
            form.AddField("last_name", lastName);
            form.AddField("device_id", ClientServerTools.DeviceUniqueId);

            var www = new WWW(ClientServerConst.REGISTRATION_URL, form);
            // Suspends the coroutine until the request completes.
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                try
                {
                    var answer = new JSONObject(www.text);
                    var rc = answer["rc"];
                    // A non-numeric or non-zero rc, for example 3, throws here so the catch logs
                    // it as a registration error.
                    if (!rc.IsNumber || (int)rc.n != 0)
                    {
                        throw new Exception();
                    }

                    var uid = answer["uid"];
                    // A non-string uid keeps the previous value, and Save still runs with it.
                    if (uid.IsString)
                    {
                        _uid = uid.str;
                    }

                    Save();
                }
                catch (Exception error)
                {
                    ScLogger.I("Registration error: " + error, ScLogger.ModuleType.MainSocket);
                }
            }
            else
            {
                ScLogger.I("Registration error: " + www.error, ScLogger.ModuleType.MainSocket);
            }

            // Reached on every path, so another registration can start afterwards.
            RegistrationStatus = RegistrationStatuses.Waiting;
        }
    }
}
