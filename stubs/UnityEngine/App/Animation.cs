// Stand-in of the Unity engine: Animator as a state holder (parameters, current state) and legacy Animation, no playback.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // No state machine: the current state is the one last given to Play ("" until then); a trigger stays set (GetBool reads it).
    public class Animator : Behaviour
    {
        // parameters per instance, so a copy made by Instantiate starts without them, as from its controller
        [NonSerialized] readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        string m_State = "";

        public bool GetBool(string name) { return m_Params.TryGetValue(name, out object v) && v is true; }
        public void SetBool(string name, bool value) { m_Params[name] = value; }
        public void SetTrigger(string name) { m_Params[name] = true; }
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { m_State = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(m_State); }
    }

    public struct AnimatorStateInfo
    {
        readonly string m_Name;
        internal AnimatorStateInfo(string name) { m_Name = name; }
        // a state name alone or with its layer ("Base Layer.idle")
        public bool IsName(string name) { return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name); }
    }

    public class Animation : Behaviour
    {
        public bool Play(string animation) { return true; }
    }
}
