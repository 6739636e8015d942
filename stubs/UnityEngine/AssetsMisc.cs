// Stand-in for the Unity engine (UnityEngine): the Material, Shader, Mesh, TextAsset and AudioClip assets
// as plain data holders (no rendering, no sound), not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
	// A shader is known here only by its name.
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
		// The same name always gives the same shader object.
		public static Shader Find(string name)
		{
			if (!byName.TryGetValue(name, out Shader s)) byName[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Shader shader;
		public Color color = Color.white;

		public Material(Shader shader) { this.shader = shader; }

		// A copy (Instantiate, Renderer.material) gets its own texture table.
		internal override Object CloneAsset()
		{
			var m = (Material)base.CloneAsset();
			m.textures = new Dictionary<string, Texture>(textures);
			return m;
		}

		// The texture of the shader property "_MainTex".
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string propertyName, Texture texture) => textures[propertyName] = texture;
		public Texture GetTexture(string propertyName) => textures.TryGetValue(propertyName, out Texture t) ? t : null;
	}

	public class Mesh : Object
	{
		Vector3[] v = new Vector3[0];
		Vector2[] u = new Vector2[0];
		// Reading gives a copy; change it and assign it back.
		public Vector3[] vertices { get { return (Vector3[])v.Clone(); } set { v = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])u.Clone(); } set { u = (Vector2[])value.Clone(); } }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	// A sound asset; nothing is played here, so it carries only its name.
	public class AudioClip : Object { }
}
