/*
 * Steps ObjectToModify through parent changes two seconds apart and snaps its local position to
 * zero after each change. The steps are: push this transform as parent, detach, reparent directly
 * without the stack, then pop back to the parent saved by the push.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Animations;

namespace Assets.Scripts.Animations {
    public class ParentModifierTest : MonoBehaviour 
    {
    public ParentModifier ObjectToModify;

    public IEnumerator Start()
    {
        yield return new WaitForSeconds(2);

        ObjectToModify.PushParent(transform);
        ObjectToModify.transform.localPosition = new Vector3(0,0,0);

        yield return new WaitForSeconds(2);

        // Direct assignment bypasses ParentModifier, so the later PopParent still restores the
        // parent recorded at the push.
        ObjectToModify.transform.parent = null;
        ObjectToModify.transform.localPosition = new Vector3(0, 0, 0);

        yield return new WaitForSeconds(2);

        ObjectToModify.transform.parent = transform;
        ObjectToModify.transform.localPosition = new Vector3(0, 0, 0);

        yield return new WaitForSeconds(2);

        ObjectToModify.PopParent();
        ObjectToModify.transform.localPosition = new Vector3(0, 0, 0);
    }
}
}
