// Stand-in for Unity's engine: renderers, materials, meshes, lights, particle emitters, GUI text,
// textures, text assets and Resources.Load. Nothing is drawn; they keep the state the game sets.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) => this.text = text;
    }

    public class Material : Object
    {
        internal Renderer owner;
        public Color color = Color.white;
        public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1f, 1f);

        /// <summary>
        /// Only the _MainTex property is kept, here and in SetTextureScale; any other name is
        /// ignored, while Unity sets the offset or scale of whichever texture property is named.
        /// </summary>
        public void SetTextureOffset(string property, Vector2 offset)
        {
            if (property == "_MainTex") mainTextureOffset = offset;
        }

        public void SetTextureScale(string property, Vector2 scale)
        {
            if (property == "_MainTex") mainTextureScale = scale;
        }
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }

        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { mats = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1]; mats[0] = value; }
        }

        // The first use gives this renderer its own copy, so changing it leaves the shared one alone.
        public Material material
        {
            get
            {
                var m = sharedMaterial;
                if (m is not null && ReferenceEquals(m.owner, this)) return m;
                var copy = m == null ? new Material() : (Material)Instantiate(m);
                copy.name = (m == null ? "Default" : m.name) + " (Instance)";
                copy.owner = this;
                sharedMaterial = copy;
                return copy;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        Vector3[] verts = [];
        int[][] subs = [[]];

        public Vector3[] vertices { get => [.. verts]; set => verts = [.. value]; }
        public int[] triangles { get => subs.SelectMany(t => t).ToArray(); set => subs = [[.. value]]; }
        public int subMeshCount => subs.Length;

        public int[] GetTriangles(int submesh) => [.. subs[submesh]];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Returns the shared mesh itself, whereas Unity's MeshFilter.mesh gives this filter its
        /// own copy of a shared mesh on first use.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public enum LightShadows { None, Hard }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public LightShadows shadows = LightShadows.Hard;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public int emitCount;
        /// <summary>
        /// Only counts calls in this stub, while Unity's legacy emitter spawns particles on each
        /// call.
        /// </summary>
        public void Emit() => emitCount++;
    }

    public class GUIText : Behaviour
    {
        Material mat;
        public string text = "";
        public Material material { get => mat ??= new Material { name = "Font Material" }; set => mat = value; }
    }

    public static class Resources
    {
        // path.* under Resources beside the binaries: .png gives a Texture2D of the image's size,
        // .xml or .txt a TextAsset; anything else, or no file, null.
        public static Object Load(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (stem == "" || !Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == stem).Order();
            foreach (string f in files)
            {
                switch (Path.GetExtension(f).ToLowerInvariant())
                {
                    case ".png":
                        var b = new byte[24];
                        using (var s = File.OpenRead(f)) s.ReadExactly(b, 0, Math.Min(24, (int)s.Length));
                        if (b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return null;
                        return new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) { name = stem };
                    case ".xml":
                    case ".txt":
                        return new TextAsset(File.ReadAllText(f)) { name = stem };
                }
            }
            return null;
        }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }
}
