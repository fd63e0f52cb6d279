// Stand-in for UnityEngine.Animator, Camera, MeshRenderer and Material: nothing is drawn. An
// animator holds the state it was told to play for the state's length, then returns to "Idle".
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;

        public bool IsName(string name) => m_Name == name;
    }

    public class Animator : Behaviour
    {
        public float stateLength = 0.5f;

        string m_State = "Idle";
        float m_StateEnd;
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        /// <summary>
        /// The state lasts stateLength seconds of scaled time.
        /// </summary>
        public void Play(string stateName)
        {
            m_State = stateName;
            m_StateEnd = Time.time + stateLength;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { m_Name = Time.time < m_StateEnd ? m_State : "Idle" };

        public void SetFloat(string name, float value) => m_Floats[name] = value;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first camera on an active object tagged "MainCamera".
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
    }

    /// <summary>
    /// Only a name. Materials of one name are one material, which is how a save finds them again.
    /// </summary>
    public class Material : Object
    {
        static readonly Dictionary<string, Material> s_Materials = new Dictionary<string, Material>();

        public Material(string name)
        {
            m_Name = name;
            s_Materials[name] = this;
        }

        internal static Material Named(string name) => s_Materials.TryGetValue(name, out Material material) ? material : new Material(name);
    }

    public class MeshRenderer : Behaviour
    {
        [SerializeField]
        Material[] m_Materials = new Material[0];

        /// <summary>
        /// A copy of the renderer's materials; setting replaces them.
        /// </summary>
        public Material[] materials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = (Material[])value.Clone();
        }
    }
}
