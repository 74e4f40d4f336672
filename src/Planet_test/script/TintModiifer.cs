/*
 * Cycles this renderer's "_TintColor" between two colors over a looping phase in [0,1). Each frame
 * the phase moves by Speed times frame time. The color holds FirstColor on (0.1,0.4], blends to
 * SecondColor on (0.4,0.6], holds SecondColor on (0.6,0.9], then blends back across the wrap.
 */
using UnityEngine;

namespace Assets.Planet_test.script
{
    public class TintModiifer : MonoBehaviour
    {
        public UnityEngine.Color FirstColor = new UnityEngine.Color(0.37f, 0.53f, 0.47f, 0.45f);
        public UnityEngine.Color SecondColor = new UnityEngine.Color(0.36f, 0.32f, 0.42f, 0.45f);
        public float Speed;
        public float Offset;
        public float _curOffset;

        // Use this for initialization
        void Start()
        {
            _curOffset = Offset;
        }

        // Update is called once per frame
        void Update()
        {
            _curOffset += Speed * Time.deltaTime;

            // Keeps the phase below 1 when Speed is positive.
            _curOffset = _curOffset % 1;

            UnityEngine.Color color;

            // в самой основе color + ( color2 - color )* t   t e[0;1]
            if (_curOffset > 0.1f && _curOffset <= 0.4f)
            {
                color = FirstColor;
            }
            else if (_curOffset > 0.6f && _curOffset <= 0.9f)
            {
                color = SecondColor;
            }
            else if (_curOffset > 0.4f && _curOffset <= 0.6f)
            {
                color = FirstColor + (SecondColor - FirstColor) * (_curOffset - 0.4f) / 0.2f;
            }
            else
            {
                // Phases up to 0.1 are shifted up by one so the return blend runs over (0.9,1.1].
                // For example 0.0 becomes 1.0, giving t = 0.5, halfway back to FirstColor. The
                // next frame's % 1 drops the shift again.
                if (_curOffset < 0.5f)
                    _curOffset++;

                color = SecondColor - (SecondColor - FirstColor) * (_curOffset - 0.9f) / 0.2f;
            }   
   
                GetComponent<Renderer>().material.SetColor("_TintColor", color);
        }
    }
}
