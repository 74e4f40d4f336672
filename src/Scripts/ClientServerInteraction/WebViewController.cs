using System;
using Assets.Scripts.Log;
using UnityEngine;

namespace Assets.Scripts.ClientServerInteraction
{
    /// <summary>
    /// Shows a web page to the player. The desktop build opens it in the system browser: onClose
    /// runs when there is no page to open, onFinish once the page has been handed to the browser.
    /// </summary>
    public static class WebViewController
    {
        public static void ShowWebPage(string url, Action onClose, Action onFinish)
        {
            if (string.IsNullOrEmpty(url))
            {
                ScLogger.W("WebView: no page to open", ScLogger.ModuleType.UserInteraction);
                if (onClose != null)
                {
                    onClose();
                }
                return;
            }

            ScLogger.I("WebView: opening " + url, ScLogger.ModuleType.UserInteraction);
            Application.OpenURL(url);
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }
}
