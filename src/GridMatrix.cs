/*
 * Packs elements into a fixed grid of columns by rows, where each cell holds the owning element's
 * index or -1 when it is free. AddElement scans row by row, left to right, and claims the first
 * free cell, or the first free 2×2 block for a big element. GetElementPosition repeats the same
 * scan to find an element's top-left cell, and GetNumberOfRows finds the first empty row.
 */
using UnityEngine;

public class GridMatrix
{
    /// <summary>
    /// Indexed [column, row]. IsFreeCell treats any negative value as free, so element indices are
    /// expected to be non-negative.
    /// </summary>
    private int[,] _matrix;

    public GridMatrix(int width, int capacity)
    {
        _matrix = new int[width, capacity];
        for (var i = 0; i < capacity; i++)
        {
            for (var j = 0; j < width; j++)
                _matrix[j, i] = -1;
        }
    }

    bool IsFreeCell(int column, int row)
    {
        return _matrix[column, row] < 0;
    }

    void SetCell(int column, int row, int value)
    {
        _matrix[column, row] = value;
    }

    int GetCell(int column, int row)
    {
        return _matrix[column, row];
    }

    void SetBigCell(int column, int row, int value)
    {
        _matrix[column, row] = value;
        _matrix[column, row + 1] = value;
        _matrix[column + 1, row] = value;
        _matrix[column + 1, row + 1] = value;
    }

    /// <summary>
    /// When no cell or block fits, nothing is stored and no error is raised; duplicate indices are
    /// not checked.
    /// </summary>
    public void AddElement(int index, bool big)
    {
        var width = _matrix.GetLength(0);
        var capacity = _matrix.GetLength(1);

        if (big)
        {
            for(var j = 0; j < capacity; j++)
            {
                for(var i = 0; i < width; i++)
                {
                    // The i and j limits keep the 2×2 probe inside the array. For example, with
                    // width 3 and cell (0,0) taken, a big element lands at (1,0) and covers
                    // columns 1–2 of rows 0–1.
                    if (i < (width - 1) && j < (capacity - 1) && IsFreeCell(i, j) && IsFreeCell(i + 1, j) && IsFreeCell(i, j + 1) && IsFreeCell(i + 1, j + 1))
                    {
                        SetBigCell(i, j, index);
                        return;
                    }
                }
            }
        }
        else
        {
            for (var j = 0; j < capacity; j++)
            {
                for (var i = 0; i < width; i++)
                {
                    if (IsFreeCell(i, j))
                    {
                        SetCell(i, j, index);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns (-1,-1) when the index is absent. For a big element, the scan order reaches its
    /// top-left cell first.
    /// </summary>
    public Vector2Int GetElementPosition(int index)
    {
        var wrong = Vector2Int.one * -1;
        var width = _matrix.GetLength(0);
        for (var j = 0; j < _matrix.GetLength(1); j++)
        {
            for(var i = 0; i < width; i++)
            {
                if (GetCell(i, j) == index)
                {
                    return new Vector2Int(i, j);
                }
            }
        }
        return wrong;
    }

    /// <summary>
    /// Returns the first row whose every cell is free, or -1 when every row holds something.
    /// </summary>
    public int GetNumberOfRows()
    {
        var width = _matrix.GetLength(0);
        var capacity = _matrix.GetLength(1);
        for (var j = 0; j < capacity; j++)
        {
            var free = true;
            for (var i = 0; i < width; i++)
            {
                free &= IsFreeCell(i, j);
            }
            if (free)
            {
                return j;
            }
        }
        return -1;
    }
}
