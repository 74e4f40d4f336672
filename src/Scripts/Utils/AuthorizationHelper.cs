/*
 * Checks registration input and sends the registration request. The email and password-length
 * checks are plain predicates. CreateRegistrationRequest posts a JSON event to the auth URL and
 * reports the result through the error or success callback, opening a web page first when merging
 * with steam is requested.
 */
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.XSF;
using Assets.Scripts.Launchie;
using Assets.Scripts.Localization;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public static class AuthorizationHelper
    {
        public static bool IsValidEmail(string strIn)
        {
            return ! (strIn == null || ! Regex.IsMatch(strIn, @"^([\w-\.]+)@((\[[0-9]{1,3}" +
                        @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$") ||
                        strIn.Contains(".@") || strIn.StartsWith(".") ||
                        strIn.Contains("..") && strIn.Contains("@") &&
                        strIn.IndexOf("..", StringComparison.Ordinal) < strIn.IndexOf("@", StringComparison.Ordinal));
        }

        /// <summary>
        /// A null string throws here rather than returning false.
        /// </summary>
        public static bool IsPassLongEnough(string str)
        {
            return str.Length >= 6;
        }

        public static bool IsPassShortEnough(string str)
        {
            return str.Length <= 64;
        }

        private static JSONObject GetCreateNewUserRequest(string userName, string userEmail, string userPass, bool mergeWithSteam)
        {
            JSONObject ret = new JSONObject();
            ret.AddField("type", "in.registerUser");
            ret.AddField("email", userEmail);
            ret.AddField("password", userPass);
            ret.AddField("platform", Application.platform.ToString());
            ret.AddField("version", SimpleSingleton<LaunchieSettings>.Instance.FullVersion);
            ret.AddField("language", SimpleSingleton<LocalePrefs>.Instance.CurrentLocale);
            ret.AddField("need_merge", mergeWithSteam);
            if(!mergeWithSteam)
            {
                ret.AddField("first_name", userName);
            }
            return ret;
        }

        public static void CreateRegistrationRequest(bool mergeWithSteam, string userEmail, string userName,
            string password, Action<int> onError, Action<WWWResponse> onSuccess)
        {
            RequestsController requestsController = SimpleSingleton<RequestsController>.Instance;

            string requestUrl = "register/mailservices";
            var args = new System.Collections.Generic.Dictionary<string, string>
            {
                { "event", GetCreateNewUserRequest(userName, userEmail, password, mergeWithSteam).ToString() }
            };

            // When RC is 0 and merging is requested, the returned steam_url page is opened. Its
            // first callback reports -1 to onError, and its second passes the response to
            // onSuccess. Any non-zero RC goes straight to onError.
            requestsController.CreateRequest(requestUrl, args, (response) =>
            {
                if(response.RC == 0)
                {
                    if(mergeWithSteam)
                    {
                        var steamUrl = response.Data["steam_url"].str;

                        WebViewController.ShowWebPage(steamUrl, () => { onError.Invoke(-1); }, () =>
                        {
                            onSuccess.Invoke(response);
                        });
                    }
                    else
                    {
                        onSuccess.Invoke(response);
                    }
                }
                else
                {
                    onError.Invoke(response.RC);
                }
            },
            WWWRequest.UrlType.AuthUrl);



        }
    }
}
