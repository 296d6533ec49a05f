/*
 * Fills a GridLayoutGroup with clones of a template item and sizes the container to fit.
 * GenerateGridView activates the template so the clones start active, parents and rescales each
 * clone, hands it to the optional callback with its index, and adds it to the caller's list. It
 * then sets the height and hides the template again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GridCreator<T> where T : MonoBehaviour
{
    public delegate void OnItemCreated(T item, int index);

    public static void GenerateGridView(
        T reference,
        GridLayoutGroup gridParent,
        int count,
        List<T> itemList,
        int columnCount = 3,
        OnItemCreated onItemGenerated = null
    )
    {
        reference.gameObject.SetActive(true);
        for (int i = 0; i < count; i++)
        {

            T itemClone = MonoBehaviour.Instantiate(reference);

            itemClone.transform.SetParent(gridParent.transform);
            // Parenting can change the clone's scale, so it is reset to one.
            itemClone.transform.localScale = Vector3.one;

            if (onItemGenerated != null)
            {
                onItemGenerated(itemClone, i);
            }

            itemList.Add(itemClone);
        }
        // columnCount is used only for this height calculation here.
        SetGridHeight(gridParent, count, columnCount);
        reference.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rows are rounded up. Example: 7 items in 3 columns, cell height 100, spacing 10, padding 20
    /// top and 20 bottom gives 3 rows and a height of 3 × 110 + 40 = 370.
    /// </summary>
    public static void SetGridHeight(GridLayoutGroup gridParent, int count, int column = 3)
    {

        int rowCount = Mathf.CeilToInt((float)count / (float)column);

        float height = rowCount * (gridParent.cellSize.y + gridParent.spacing.y) + gridParent.padding.top + gridParent.padding.bottom;

        gridParent.GetComponent<RectTransform>().SetHeight(height);
    }
}
