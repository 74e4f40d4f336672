/*
 * On start, builds a ParametrizedString from a localized template object holding a %(hello)s
 * placeholder and a parameter object giving hello the value 25.
 */
using UnityEngine;
using Assets.Scripts.Game;

public class TestAnimatedValue : MonoBehaviour
{
    public void Start()
    {
        ParametrizedString text = new ParametrizedString(
            new JSONObject("{\"ru\":\"nanesti %(hello)s urona\",\"en\":\"\"}", -2, false, false),
            new JSONObject("{\"hello\": 25}", -2, false, false),
            false);
    }

    public void Update()
    {
    }
}
