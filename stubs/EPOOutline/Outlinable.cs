// Stand-in for Easy Performant Outline (EPOOutline): the Outlinable component keeps the colour and
// the on state of its front outline.
using System;
using UnityEngine;

namespace EPOOutline
{
    public class Outlinable : MonoBehaviour
    {
        [Serializable]
        public class OutlineProperties
        {
            public Color Color = Color.yellow;
            public bool Enabled = true;
        }

        [SerializeField]
        OutlineProperties frontParameters = new OutlineProperties();

        public OutlineProperties FrontParameters { get { return frontParameters; } }
    }
}
