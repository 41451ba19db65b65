/*
 * Sets grid cell sizes once at start so that a map of MapSizeX columns by MapSizeZ rows fills this
 * rect, with the configured spacing taken out of each cell.
 */
using Telsafen.Kepler.Client.Storage;
using UnityEngine;
using UnityEngine.UI;

public class DynamicGridLayoutGroup : MonoBehaviour
{
    public int col;
    public int row;

    [SerializeField]
    private int spaceX;
    [SerializeField]
    private int spaceY;

    private void Start()
    {
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        GridLayoutGroup gridLayoutGroup = gameObject.GetComponent<GridLayoutGroup>();

        col = GameplayStorage.MapSizeX;
        row = GameplayStorage.MapSizeZ;

        gridLayoutGroup.spacing = new Vector2(spaceX, spaceY);
        // Example: a width of 400 with col 4 and spaceX 10 gives cells 90 wide.
        gridLayoutGroup.cellSize = new Vector2((rectTransform.rect.width / col) - spaceX, (rectTransform.rect.height / row) - spaceY);
    }
}
