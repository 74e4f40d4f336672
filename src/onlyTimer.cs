/*
 * Adds each deltaTime passed to UpdateT into timer. It is registered with the
 * MonoBehaviourMessagesManager singleton only while enabled, subscribing in OnEnable and
 * unsubscribing in OnDisable.
 */
using System;
using Assets.Scripts.Engine.MonoBehaviourSimulation;
using UnityEngine;

public class onlyTimer : MonoBehaviour, IUpdatable
{
    public float timer;

    void OnEnable()
    {
        Assets.Scripts.Engine.UnitySingleton<MonoBehaviourMessagesManager>.Instance.Subscribe(this);
    }


    void OnDisable()
    {
        Assets.Scripts.Engine.UnitySingleton<MonoBehaviourMessagesManager>.Instance.Unsubscribe(this);
    }

    public void UpdateT(float deltaTime)
    {
        timer += deltaTime;
    }
}
