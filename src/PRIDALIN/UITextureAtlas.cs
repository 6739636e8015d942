/*
 * Merges the main textures of the listed meshes into one packed atlas at startup and points each
 * mesh at it. Start removes duplicate textures and makes a CPU-readable copy of each one through
 * DuplicateToReadable. It packs the copies, shifts every mesh's UVs into its packed rectangle, and
 * replaces each mesh's material with one shared Unlit/Transparent material. It also bakes each
 * object's local scale into its vertices, then destroys the temporary copies.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIDALIN
{
    public class UITextureAtlas : MonoBehaviour
    {
        public MeshFilter[] ListOfMeshFiltersToUnite;
        public string Name = "AnotherUITextureAtlas";
        /// <summary>
        /// Caps the side of the packed texture; PackTextures scales the inputs down if they don't
        /// fit at this size.
        /// </summary>
        [Range(256, 1024)]
        public int MaxTextureSize = 1024;

        Vector3 FindScaleFactor(Transform t)
        {
            var SOriginalSize = Vector3.one;
            var SCurrentSize = t.localScale;
            return new Vector3(SCurrentSize.x / SOriginalSize.x, SCurrentSize.y / SOriginalSize.y, SCurrentSize.z / SOriginalSize.z);
        }

        Vector3 Vector3Multiply(Vector3 v1, Vector3 v2)
        {
            return new Vector3(v1.x * v2.x, v1.y * v2.y, v1.z * v2.z);
        }

        Vector3 Vector3Divide(Vector3 v1, Vector3 v2)
        {
            return new Vector3(v1.x / v2.x, v1.y / v2.y, v1.z / v2.z);
        }

        void Start()
        {
            // Maps each filter to the index of its texture in STexturesToUnite, so filters that
            // share a texture also share one atlas rectangle; a filter listed twice makes Add
            // throw.
            var SDictionaryOfMeshfilters = new Dictionary<MeshFilter, int>();
            var STexturesToUnite = new List<Texture2D>();
            for (int i = 0; i < ListOfMeshFiltersToUnite.Length; i++)
            {
                var STexture = (Texture2D)ListOfMeshFiltersToUnite[i].GetComponent<Renderer>().sharedMaterial.mainTexture;  

                if (!STexturesToUnite.Contains(STexture))
                {
                    STexturesToUnite.Add(STexture);
                }
                SDictionaryOfMeshfilters.Add(ListOfMeshFiltersToUnite[i], STexturesToUnite.IndexOf(STexture));
            }
            for (int i = 0; i < STexturesToUnite.Count; i++)
            {
                // Packing needs readable pixels, so each entry is replaced by a readable copy and
                // the source textures are left untouched.
                STexturesToUnite[i] = DuplicateToReadable(STexturesToUnite[i]);
            }
            Texture2D SCombinedTexture = new Texture2D(MaxTextureSize, MaxTextureSize, TextureFormat.ARGB32, false);
            // PackTextures returns one normalized Rect per input, in input order, which is why the
            // dictionary's indices can look them up directly.
            var SCombinedTextureUVs =  SCombinedTexture.PackTextures(STexturesToUnite.ToArray(), 0, MaxTextureSize);
            // Uploads the pixels and drops the CPU-side copy, so the atlas is no longer readable
            // after this.
            SCombinedTexture.Apply(false, true);
            Material mat = new Material(Shader.Find("Unlit/Transparent"));
            mat.name = Name;
            mat.mainTexture = SCombinedTexture;
            foreach (var keyValue in SDictionaryOfMeshfilters)
            {
                var SThisMeshfilter = keyValue.Key;
                var SUV = SCombinedTextureUVs[keyValue.Value];
                // Reading .mesh gives this filter its own mesh instance, so the UV and vertex
                // edits don't change a mesh asset shared with other objects.
                var SMesh = SThisMeshfilter.mesh;
                var SUVS = SMesh.uv;
                for (int u = 0; u < SUVS.Length; u++)
                {
                    var SuvsU = SUVS[u];
                    // Remaps into the packed rect: with x=0.5, y=0, width=0.5 and height=0.5, uv
                    // (0.5, 0.5) becomes (0.75, 0.25).
                    SuvsU.x = (SuvsU.x * SUV.width) + SUV.x;
                    SuvsU.y = (SuvsU.y * SUV.height) + SUV.y;
                    SUVS[u] = SuvsU;
                }
                SMesh.uv = SUVS;
                SThisMeshfilter.sharedMesh = SMesh;
                SThisMeshfilter.GetComponent<Renderer>().material.mainTexture = null;
                SThisMeshfilter.GetComponent<Renderer>().sharedMaterial = null;
                SThisMeshfilter.GetComponent<Renderer>().sharedMaterial = mat;
                var SOldParent = SThisMeshfilter.transform.parent;
                // With no parent, localScale equals the object's world scale, so FindScaleFactor
                // reads the full scale that is then baked into the vertices.
                SThisMeshfilter.transform.parent = null;
                var SScaleFactor = FindScaleFactor(SThisMeshfilter.transform);
                var SVertices = SMesh.vertices;
                for (int uv = 0; uv < SVertices.Length; uv++)
                {
                    SVertices[uv] = Vector3Multiply(SVertices[uv], SScaleFactor);
                }
                SMesh.vertices = SVertices;
                // The scale now lives in the vertices, so the transform's scale is reset to one
                // before the object goes back under its old parent.
                SThisMeshfilter.transform.localScale = Vector3.one;
                SThisMeshfilter.transform.parent = SOldParent;
            }

            for (int i = 0; i < STexturesToUnite.Count; i++)
            {
                // Only the readable copies are destroyed; the atlas keeps its own pixels.
                Destroy(STexturesToUnite[i]);
            }
            SDictionaryOfMeshfilters.Clear();
            STexturesToUnite.Clear();
            ListOfMeshFiltersToUnite = null;
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        /// <summary>
        /// Copies a texture whether or not it is readable: it draws the texture into a temporary
        /// RenderTexture on the GPU, then reads the pixels back with ReadPixels, which reads from
        /// the active RenderTexture; active is reset afterwards.
        /// </summary>
        private Texture2D DuplicateToReadable(Texture2D tex)
        {
            var SRenderTexture = new RenderTexture(tex.width, tex.height, 24, RenderTextureFormat.ARGB32);
            Graphics.Blit(tex, SRenderTexture);
            RenderTexture.active = SRenderTexture;
            var neTexture = new Texture2D(tex.width, tex.height, TextureFormat.ARGB32, false);
            neTexture.ReadPixels(new UnityEngine.Rect(0, 0, tex.width, tex.height), 0, 0);
            neTexture.Apply();
            Destroy(SRenderTexture);
            RenderTexture.active = null;
            return neTexture;
        }
    }
}
