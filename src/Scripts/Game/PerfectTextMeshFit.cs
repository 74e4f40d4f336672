/*
 * Scales a tk2dTextMesh uniformly so its text fits inside a BoxCollider's size. It recomputes on
 * Start and every frame, also in the editor.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(tk2dTextMesh))]
    [RequireComponent(typeof(BoxCollider))]
    public class PerfectTextMeshFit : MonoBehaviour
    {
        #region public fields

        public BoxCollider SourcePanel;

        public tk2dTextMesh TextMesh;

        public bool Y;

        public bool Z;

        #endregion

        #region private fields

        private float _optimalFitScale = 1f;

        #endregion

        #region private functions

        private void Check()
        {
            // If either reference is missing, both are taken from this object's own components,
            // which RequireComponent makes present.
            if (SourcePanel == null || TextMesh == null)
            {
                SourcePanel = GetComponent<BoxCollider>();
                TextMesh = GetComponent<tk2dTextMesh>();
            }
        }

        private void Calc()
        {
            try
            {
                Check();

                if (SourcePanel == null || TextMesh == null)
                    return;

                float sourcePanelWidth = SourcePanel.size.x;
                float sourcePanelHeight = SourcePanel.size.y;

                // Scale is reset to 1 before measuring, so the bounds are the text's natural size
                // and the ratio does not compound from frame to frame.
                TextMesh.scale = new Vector3(1, 1, 1);

                float textObjectWidth = TextMesh.GetEstimatedMeshBoundsForString(TextMesh.text).size.x/
                                        TextMesh.scale.x;
                float textObjectHeight = TextMesh.GetEstimatedMeshBoundsForString(TextMesh.text).size.y/
                                         TextMesh.scale.y;

                float fitScaleX = sourcePanelWidth/textObjectWidth;
                float fitScaleY = sourcePanelHeight/textObjectHeight;
                // The smaller ratio keeps both axes inside the panel: a 200 by 50 panel and 400 by
                // 20 text give 0.5 and 2.5, so the scale is 0.5.
                _optimalFitScale = Mathf.Min(fitScaleX, fitScaleY);

                TextMesh.scale = new Vector3(_optimalFitScale, _optimalFitScale, _optimalFitScale);
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        #region Mono Methods

        private void Start()
        {
            Calc();
        }

        private void Update()
        {
            Calc();
        }

        #endregion
    }
}
