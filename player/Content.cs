using UnityEngine;

namespace Player
{
    /// <summary>
    /// What the scenes and prefabs hold for their components beyond the wired objects (list entries, sizes,
    /// values set in the editor): the part of the scene and prefab files that the code needs.
    /// </summary>
    public static class Content
    {
        private static bool _registered;

        public static void Register()
        {
            if (_registered)
            {
                return;
            }
            _registered = true;

            // Tooling (issue 13): the report-bug popup's submit button, shown with the form.
            EngineLoop.RegisterContent(typeof(Assets.Scripts.Popups.ReportBugPopup), c =>
            {
                var popup = (Assets.Scripts.Popups.ReportBugPopup)c;
                var submit = new GameObject("SubmitButton");
                submit.transform.SetParent(popup.transform, false);
                submit.AddComponent<UnityEngine.UI.Button>();
                popup.MainBlock = new[] { submit };
            });
        }
    }
}
