// Stand-in for UnityEngine.Rendering.Volume and URP DepthOfField/UniversalRenderPipelineAsset (Unity engine, not available here): post-processing values are recorded only.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class Volume : Behaviour
    {
        public float weight = 1f;
        private VolumeProfile _profile;
        public VolumeProfile profile
        {
            get { if (_profile == null) _profile = ScriptableObject.CreateInstance<VolumeProfile>(); return _profile; }
            set { _profile = value; }
        }
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (var c in components)
                if (c is T t) { component = t; return true; }
            component = null;
            return false;
        }

        /// <summary>
        /// overrides is ignored, and a second component of a type already present is still added;
        /// Unity sets every parameter's override when overrides is true and throws on a duplicate
        /// type.
        /// </summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            var c = ScriptableObject.CreateInstance<T>();
            components.Add(c);
            return c;
        }
    }

    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    public class VolumeParameter<T>
    {
        protected T m_Value;
        public bool overrideState;
        public virtual T value { get { return m_Value; } set { m_Value = value; } }
        public VolumeParameter(T value, bool overrideState = false) { m_Value = value; this.overrideState = overrideState; }
    }

    public class MinFloatParameter : VolumeParameter<float>
    {
        public float min;
        public MinFloatParameter(float value, float min, bool overrideState = false) : base(value, overrideState) { this.min = min; }
        public override float value { get { return m_Value; } set { m_Value = System.Math.Max(min, value); } }
    }

    public class ClampedFloatParameter : VolumeParameter<float>
    {
        public float min, max;
        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState) { this.min = min; this.max = max; }
        public override float value { get { return m_Value; } set { m_Value = System.Math.Clamp(value, min, max); } }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class DepthOfField : VolumeComponent
    {
        public MinFloatParameter focusDistance = new MinFloatParameter(10f, 0.1f);
        public ClampedFloatParameter focalLength = new ClampedFloatParameter(50f, 1f, 300f);
    }

    public class UniversalRenderPipelineAsset : ScriptableObject
    {
        public float renderScale = 1f;
    }
}
