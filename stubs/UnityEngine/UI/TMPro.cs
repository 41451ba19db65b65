// Stand-in for the TextMesh Pro text components: plain text values, nothing drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
        public void ClearFontAssetData(bool setAtlasSizeToZero = false) { }
    }

    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36f;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
