/*
 * Base for effect entity components: an empty tag and a no-op InitWithParam that subclasses
 * override.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Effects
{
    public class BaseEntityInfo : MonoBehaviour
    {
        public virtual string Tag
        {
            get { return String.Empty; }
        }

        public virtual void InitWithParam(EffectParamContainer param)
        {
        }
    }
}
