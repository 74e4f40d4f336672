namespace Assets.Scripts.Engine
{
    using UnityEngine;

    public class MailServices : UnitySingleton<MailServices>
    {
        /// <summary>
        /// Sends the email.
        /// </summary>
        /// <param name="mailAddress">Mail address.</param>
        /// <param name="mailSubject">Mail subject.</param>
        /// <param name="mailBody">Mail body.</param>
        public void SendEmail(string mailAddress, string mailSubject, string mailBody)
        {
            // The address goes into the URL unescaped, unlike subject and body.
            var mailTo = mailAddress;
            var subject = EscapeURL(mailSubject);
            var body = EscapeURL(mailBody);
            Application.OpenURL("mailto:" + mailTo + "?subject=" + subject + "&body=" + body);
        }

        /// <summary>
        /// Escapes the URL.
        /// </summary>
        /// <returns>The URL.</returns>
        /// <param name="url">URL.</param>
        public string EscapeURL(string url)
        {
            // EscapeURL encodes spaces as '+', which mail clients show literally in mailto links,
            // so they are replaced with %20.
            return WWW.EscapeURL(url).Replace("+", "%20");
        }
    }
}
