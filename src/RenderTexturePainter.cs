using UnityEngine;

/// <summary>
/// A paint layer over a face part: a coverage grid over the SpriteRenderer's world bounds, painted
/// with the brush texture within _brushRadius of a world point.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    private const int GRID_SIZE = 32;

    public Texture2D _brushTexture;
    public float _brushRadius = 0.3f;

    private bool[] _arrayCell = new bool[GRID_SIZE * GRID_SIZE];
    private int _paintedCount;
    private SpriteRenderer _renderer;

    private SpriteRenderer Renderer
    {
        get
        {
            if (null == _renderer)
            {
                _renderer = GetComponent<SpriteRenderer>();
            }
            return _renderer;
        }
    }

    /// <summary>
    /// The painted share of the area, 0 to 1.
    /// </summary>
    public float CoverageRatio
    {
        get { return _paintedCount * 1f / _arrayCell.Length; }
    }

    /// <summary>
    /// Paints around worldPos; returns whether the point lies in the area (and there is paint).
    /// </summary>
    public bool Paint(Vector3 worldPos)
    {
        Bounds bounds = Renderer.bounds;
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;
        if (null == _brushTexture || worldPos.x < min.x || worldPos.x > max.x || worldPos.y < min.y || worldPos.y > max.y)
        {
            return false;
        }

        float cellWidth = (max.x - min.x) / GRID_SIZE;
        float cellHeight = (max.y - min.y) / GRID_SIZE;
        for (int y = 0; y < GRID_SIZE; y++)
        {
            for (int x = 0; x < GRID_SIZE; x++)
            {
                int i = y * GRID_SIZE + x;
                float dx = min.x + (x + 0.5f) * cellWidth - worldPos.x;
                float dy = min.y + (y + 0.5f) * cellHeight - worldPos.y;
                if (!_arrayCell[i] && dx * dx + dy * dy <= _brushRadius * _brushRadius)
                {
                    _arrayCell[i] = true;
                    _paintedCount++;
                }
            }
        }

        Renderer.enabled = _paintedCount > 0;
        return true;
    }

    /// <summary>
    /// Adds another layer's paint (and its colour) to this one.
    /// </summary>
    public void Merge(RenderTexturePainter other)
    {
        _brushTexture = other._brushTexture;
        for (int i = 0; i < _arrayCell.Length; i++)
        {
            if (other._arrayCell[i] && !_arrayCell[i])
            {
                _arrayCell[i] = true;
                _paintedCount++;
            }
        }

        Renderer.enabled = _paintedCount > 0;
    }

    public void Clear()
    {
        _arrayCell = new bool[GRID_SIZE * GRID_SIZE];
        _paintedCount = 0;
        Renderer.enabled = false;
    }
}
