// Stand-in for Unity's rendering components. Nothing is drawn: renderers, materials and the
// animator hold what the game sets, and the camera projects points the way a perspective camera does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            if (!Shaders.TryGetValue(name, out var shader)) Shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object
    {
        public Shader shader = Shader.Find("Mobile/Diffuse");
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
        private Material[] _materials;

        /// <summary>The renderer's own material instances, made on first use as in Unity.</summary>
        public Material[] materials => _materials ??= new[] { new Material { name = name } };
    }

    public class Camera : Component
    {
        public float fieldOfView = 60;
        public float aspect => (float) Screen.width / Screen.height;

        /// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var tan = (float) Math.Tan(fieldOfView * Math.PI / 360);
            return new Vector3((local.x / (local.z * tan * aspect) + 1) / 2, (local.y / (local.z * tan) + 1) / 2, local.z);
        }
    }

    public class Animator : Component
    {
        /// <summary>The state the last CrossFade went to.</summary>
        public string stateName { get; private set; }

        public void CrossFade(string stateName, float normalizedTransitionDuration) => this.stateName = stateName;
    }

    public class Canvas : Component
    {
    }
}
