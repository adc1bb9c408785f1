using UnityEngine;

/// <summary>
/// Plays a sprite sheet of _uvTieX by _uvTieY frames at _fps frames per second by shifting the
/// texture offset.
/// </summary>
public class AnimatedTexture : MonoBehaviour
{
    public int _uvTieX = 1;
    public int _uvTieY = 1;
    public int _fps = 10;

    private int _lastIndex = -1;
    private Vector2 _size;
    private Renderer _myRenderer;

    // Use this for initialization
    void Start()
    {
        _size = new Vector2(1f / _uvTieX, 1f / _uvTieY);
        _myRenderer = GetComponent<Renderer>();

        if (_myRenderer == null)
        {
            // Without a renderer there is nothing to animate, so Update is switched off.
            enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Frames wrap around; e.g. a 4x2 sheet at 10 fps shows frame (int)(t*10) % 8.
        var index = ((int)(Time.timeSinceLevelLoad * _fps)) % (_uvTieX * _uvTieY);

        if (index != _lastIndex)
        {
            // Locate index in grid
            var u = index % _uvTieX;
            // Rows count from the top, hence the 1 - size.y - v * size.y offset below, since
            // texture V runs upward.
            var v = index / _uvTieX;

            // Build offset
            var offset = new Vector2(u * _size.x, 1.0f - _size.y - v * _size.y);

            // Accessing .material creates a per-renderer instance, so the shared material stays
            // untouched.
            _myRenderer.material.SetTextureOffset("_MainTex", offset);
            _myRenderer.material.SetTextureScale("_MainTex", _size);
            _lastIndex = index;
        }
    }
}
