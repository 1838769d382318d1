// Stand-in of the Unity engine: Animator and legacy Animation as state holders (parameters, current state), no playback.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // No state machine: the current state is the one last given to Play ("" until then); a trigger stays set (GetBool reads it).
    public class Animator : Behaviour
    {
        // parameters per instance, so a copy made by Instantiate starts without them, as from its controller
        static readonly ConditionalWeakTable<Animator, Dictionary<string, object>> s_Params = new ConditionalWeakTable<Animator, Dictionary<string, object>>();
        Dictionary<string, object> Params => s_Params.GetOrCreateValue(this);
        string m_State = "";

        public bool GetBool(string name) { object v; return Params.TryGetValue(name, out v) && v is bool b && b; }
        public void SetBool(string name, bool value) { Params[name] = value; }
        public void SetTrigger(string name) { Params[name] = true; }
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
        string m_Playing;
        public bool Play(string animation) { m_Playing = animation; return true; }
        public bool IsPlaying(string name) { return m_Playing == name; }
    }
}
