// Stand-in for the Unity engine, not the engine: the UI, TextMeshPro, Localization and scene parts
// that the game's scripts call. Nothing is drawn; each keeps the state a reader of it needs.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public enum TMP_VertexDataUpdateFlags { Vertices }

    public struct TMP_CharacterInfo
    {
        public bool isVisible;
        public int materialReferenceIndex;
        public int vertexIndex;
    }

    public struct TMP_MeshInfo
    {
        public Vector3[] vertices;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];
    }

    public class TextMeshProUGUI : Component
    {
        public string text = "";
        public int maxVisibleCharacters = 99999;
        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

        /// <summary>
        /// Lays character i out as the unit quad from (i, 0) to (i + 1, 1), vertices 4i to 4i + 3 of
        /// one mesh; it is visible when it is not white space and is below maxVisibleCharacters.
        /// </summary>
        public void ForceMeshUpdate()
        {
            int count = text.Length;
            Vector3[] vertices = new Vector3[count * 4];
            textInfo.characterCount = count;
            textInfo.characterInfo = new TMP_CharacterInfo[count];
            for (int i = 0; i < count; i++)
            {
                textInfo.characterInfo[i] = new TMP_CharacterInfo { isVisible = !char.IsWhiteSpace(text[i]) && i < maxVisibleCharacters, vertexIndex = i * 4 };
                vertices[i * 4] = new Vector3(i, 0f, 0f);
                vertices[i * 4 + 1] = new Vector3(i, 1f, 0f);
                vertices[i * 4 + 2] = new Vector3(i + 1, 1f, 0f);
                vertices[i * 4 + 3] = new Vector3(i + 1, 0f, 0f);
            }
            textInfo.meshInfo = new[] { new TMP_MeshInfo { vertices = vertices } };
        }

        /// <summary>Nothing is drawn: the vertices in textInfo are what would be uploaded.</summary>
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }
    }
}

namespace UnityEngine.Localization
{
    public class LocalizedString
    {
        private readonly string table;
        private readonly string entry;

        public LocalizedString(string table, string entry) { this.table = table; this.entry = entry; }

        public string GetLocalizedString() => Settings.LocalizationSettings.StringTables[Settings.LocalizationSettings.SelectedLocale][table][entry];
    }
}

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        /// <summary>The host's own: string tables by locale code, then table name, then entry key.</summary>
        public static readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> StringTables =
            new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

        public static string SelectedLocale = "en";

        /// <summary>The tables are filled by the host before any script runs, so it is already done.</summary>
        public static IEnumerator InitializationOperation { get { yield break; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Loading a scene only makes it the active one: the host builds its objects itself.</summary>
    public static class SceneManager
    {
        internal static string activeScene = "";

        public static void LoadScene(string sceneName) => activeScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = activeScene };
    }
}
