/*
 * An empty class with no fields, methods or behavior of its own.
 */
using UnityEngine;

namespace Assets
{
	public class AppsFlyerStartUp
    {

    }
}
