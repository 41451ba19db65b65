/*
 * Assigns each Photon user ID a display color and a tinted unit material, cached in static
 * dictionaries until Reset. IDs that are null, empty or "0" to "4" always map to white and are not
 * stored. New IDs take the eight palette colors in order of first request, then random HSV colors.
 * OverrideColor replaces an entry at any time.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PlayerColorMapping {
    private static List<Color> playerColors;
    static PlayerColorMapping()
    {
        playerColors = new List<Color>()
        {
                new Color(255/255f,68/255f,68/255f),
                new Color(95/255f,200/255f,255/255f),
                new Color(255/255f,205/255f,55/255f),
                new Color(62/255f, 210/255f, 112/255f),
                new Color(59/255f,128/255f,200/255f,1),
                new Color(255/255f,139/255f,55/255f,1),
                new Color(154/255f,108/255f,240/255f,1),
                new Color(255/255f,115/255f,159/255f,1)
        };
    }

    /// <summary>
    /// Valid indices are 0 to 7, matching the eight palette entries; any other index throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static Color GetColorByIndex(int index)
    {
        if (index < 0 || index >= playerColors.Count)
        {
            throw new System.ArgumentOutOfRangeException("index", index, "Invalid color index");
        }

        return playerColors[index];
    }

    private static Dictionary<string, Color> colorMapping = new Dictionary<string, Color>();
    private static Dictionary<string, Material> materialMapping = new Dictionary<string, Material>();
    /// <summary>
    /// Grows with every new ID, also past the palette, so after Reset the next new ID gets the
    /// first palette color again.
    /// </summary>
    private static int nextIndex = 0;

    public static void Reset()
    {
        nextIndex = 0;
        colorMapping.Clear();
        materialMapping.Clear();
    }

    public static Color GetColor(string photonUserId)
    {
        if (string.IsNullOrEmpty(photonUserId) || photonUserId == "0")
        {
            return Color.white;
        }
        else if (photonUserId == "1" ||
                 photonUserId == "2" ||
                 photonUserId == "3" ||
                 photonUserId == "4")
        {
            return Color.white;
        }

        if (!colorMapping.ContainsKey(photonUserId))
        {
            if (nextIndex < playerColors.Count) {
                colorMapping[photonUserId] = playerColors[nextIndex];
            } else {
                colorMapping[photonUserId] = UnityEngine.Random.ColorHSV();
            }

            nextIndex += 1;
            

        }

        Color color = Color.white;
        colorMapping.TryGetValue(photonUserId, out color);
        return color;
    }

    public static Color GetColor(Player player)
    {
        return GetColor(player.PhotonUserID);
    }

    public static void OverrideColor(Player player, Color color)
    {
        colorMapping[player.PhotonUserID] = color;
    }

    public static void OverrideColor(string photonUserID, Color color)
    {
        colorMapping[photonUserID] = color;
    }

    /// <summary>
    /// Materials are copied from whiteMaterial once per ID and cached. An OverrideColor made after
    /// the first request does not recolor the cached material until Reset. IDs that GetColor maps
    /// to white get white-tinted copies.
    /// </summary>
    public static Material GetUnitMaterial(string photonUserId, Material whiteMaterial)
    {
        if (!materialMapping.ContainsKey(photonUserId))
        {
            Material material = new Material(whiteMaterial);
            material.color = GetColor(photonUserId);
            materialMapping[photonUserId] = material;
        }

        return materialMapping[photonUserId];
    }

    public static Material GetUnitMaterial(Player player, Material whiteMaterial)
    {
        return GetUnitMaterial(player.PhotonUserID, whiteMaterial);
    }
}
