// Stand-in for 2D Toolkit (tk2d): sprites and UI items. Art is blank: a sprite is its name and colour.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour { }

public class tk2dBaseSprite : MonoBehaviour
{
    public string spriteName = "";
    public Color color = Color.white;
    public void SetSprite(string name) => spriteName = name;
}

public class tk2dSprite : tk2dBaseSprite { }
public class tk2dSlicedSprite : tk2dBaseSprite { }
public class tk2dClippedSprite : tk2dBaseSprite
{
    public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown, OnRelease;
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName;
    public void SimulateClick() => sendMessageTarget.SendMessage(SendMessageOnClickMethodName);
    internal void Down() => OnDown?.Invoke();
    internal void Release() => OnRelease?.Invoke();
}

// While its uiItem is pressed, tk2dUIManager moves it with the pointer, keeping the offset of the press.
public class tk2dUIDragItem : MonoBehaviour
{
    public tk2dUIItem uiItem;
}

// The pointer, which the host presses, moves and releases.
public class tk2dUIManager : MonoBehaviour
{
    public static tk2dUIManager Instance;
    public event Action OnInputUpdate;
    tk2dUIItem pressed;
    Vector2 pointer;
    readonly Dictionary<tk2dUIDragItem, Vector2> dragged = new Dictionary<tk2dUIDragItem, Vector2>();

    void Awake() => Instance = this;

    void Update()
    {
        foreach (KeyValuePair<tk2dUIDragItem, Vector2> d in dragged)
            d.Key.transform.position = new Vector3(pointer.x + d.Value.x, pointer.y + d.Value.y, d.Key.transform.position.z);
        OnInputUpdate?.Invoke();
    }

    public void Press(tk2dUIItem item, Vector2 at)
    {
        (pressed, pointer) = (item, at);
        item.Down();
        foreach (tk2dUIDragItem d in FindObjectsOfType(typeof(tk2dUIDragItem)))
            if (d.uiItem == item) dragged[d] = (Vector2)d.transform.position - at;
    }

    public void Move(Vector2 to) => pointer = to;

    public void Release()
    {
        dragged.Clear();
        pressed.Release();
    }
}
