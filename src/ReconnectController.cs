/*
 * Declares empty Start and Update callbacks, so attaching it adds no behaviour.
 */
using UnityEngine;

public class ReconnectController : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
