using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map panel's grid: one UI cell per map tile, roads and ground in fixed colours and each
/// tower in its owner's colour. A DynamicGridLayoutGroup on the same object sizes the cells.
/// </summary>
public class MiniMap : MonoBehaviour
{
	[SerializeField]
	private Color groundColor = new Color(0.3f, 0.5f, 0.25f);
	[SerializeField]
	private Color roadColor = new Color(0.8f, 0.7f, 0.5f);

	private Image[,] cells;

	public void RefreshMiniMap()
	{
		if (GameplayStorage.MapTiles == null) return;
		if (cells == null) build();

		for (int x = 0; x < cells.GetLength(0); x++)
			for (int z = 0; z < cells.GetLength(1); z++)
				cells[x, z].color = colorOf(x, z);
	}

	private void build()
	{
		int sizeX = GameplayStorage.MapSizeX;
		int sizeZ = GameplayStorage.MapSizeZ;
		cells = new Image[sizeX, sizeZ];
		// The grid fills row by row from the top, so the far row (highest z) comes first.
		for (int z = sizeZ - 1; z >= 0; z--)
		{
			for (int x = 0; x < sizeX; x++)
			{
				Image cell = new GameObject("Cell").AddComponent<Image>();
				cell.transform.SetParent(transform, false);
				cells[x, z] = cell;
			}
		}
	}

	private Color colorOf(int x, int z)
	{
		byte tile = GameplayStorage.MapTiles[x, z];
		if (tile == 1)
		{
			Tower tower = GameplayStorage.MapTowers[x, z];
			if (tower != null) return PlayerColorMapping.GetColor(tower.OwnerId);
		}
		return tile == 2 ? roadColor : groundColor;
	}
}
