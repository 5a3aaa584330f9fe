/*
 * Tiles randomly chosen background prefabs in several depth layers along x so they cover the
 * camera's view. Start records each layer's depth from its first prefab, and every FixedUpdate
 * CheckBackgrounds appends copies past the right edge of the view and destroys the leftmost copy
 * once it falls behind the left edge. Each layer keeps its live copies in CurrentBackgrounds,
 * ordered left to right, and OnRestartLevel empties them so the next check rebuilds from the
 * camera's left edge.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BackgroundLayer
{
    public GameObject[] Backgrounds;

    public float MinMargin;
    public float MaxMargin;
    [HideInInspector]
    public float PositionZ;
    [HideInInspector]
    public List<GameObject> CurrentBackgrounds;
}

[RequireComponent(typeof(Camera))]
public class BackgroundStitcher : MonoBehaviour
{
    public BackgroundLayer[] Layers;

    private void Reset()
    {
        Layers = new BackgroundLayer[3];
    }

    private void Start()
    {
        foreach (BackgroundLayer layer in Layers)
        {
            layer.PositionZ = layer.Backgrounds[0].transform.position.z;
        }
        CheckBackgrounds();
    }

    private void FixedUpdate()
    {
        CheckBackgrounds();
    }

    private void CheckBackgrounds()
    {
        for( int i = 0; i < Layers.Length; i++ )
        {
            // Add first background
            if (Layers[i].CurrentBackgrounds.Count == 0)
            {
                AddBackground(Layers[i], i);
            }

            // Create as needed
            float rightPosition = CameraRight(Layers[i]);
            int iter = 0;
            // Keeps appending until the newest copy's right edge reaches the view's right edge;
            // the counter stops after about a hundred additions in one call and logs an error.
            while (BackgroundRight(Layers[i].CurrentBackgrounds[Layers[i].CurrentBackgrounds.Count - 1]) < rightPosition)
            {
                AddBackground(Layers[i], i);
                if (iter++ > 100)
                {
                    Debug.LogError("Stuck creating backgrounds");
                    break;
                }
            }

            // Destroy unneeded background
            if (BackgroundRight(Layers[i].CurrentBackgrounds[0]) < CameraLeft(Layers[i]))
            {
                Destroy(Layers[i].CurrentBackgrounds[0]);
                Layers[i].CurrentBackgrounds.RemoveAt(0);
            }
        }
    }

    private void AddBackground(BackgroundLayer layer, int layerIndex)
    {
        GameObject newBack = Instantiate(layer.Backgrounds[Random.Range(0, layer.Backgrounds.Length)]) as GameObject;

        float leftPosition;
        if (layer.CurrentBackgrounds.Count == 0)
        {
            leftPosition = CameraLeft(layer);
        }
        else
        {
            GameObject lastBackground = layer.CurrentBackgrounds[layer.CurrentBackgrounds.Count - 1];
            leftPosition = BackgroundRight(lastBackground);
        }
        // The gap and the placement treat localScale.x as half the width: with a left edge of 10,
        // scale 3 and margin 0.5, the edge moves to 11.5, the centre goes to 14.5 and
        // BackgroundRight reports 17.5.
        leftPosition += Random.Range(layer.MinMargin, layer.MaxMargin) * newBack.transform.localScale.x;
        newBack.transform.position = new Vector3(leftPosition + newBack.transform.localScale.x, newBack.transform.position.y, layer.PositionZ);

        layer.CurrentBackgrounds.Add(newBack);
    }

    private float BackgroundRight( GameObject background )
    {
        return background.transform.position.x + background.transform.localScale.x;
    }

    private float CameraLeft( BackgroundLayer layer )
    {
        // Projects screen x 0 at the layer's distance from the camera, then shifts left by 5% of
        // the layer's z, e.g. one extra unit at z 20; CameraRight shifts the right edge the same
        // way.
        return camera.ScreenToWorldPoint(new Vector3(0, 0, layer.PositionZ - transform.position.z)).x - (layer.PositionZ * .05f);
    }

    private float CameraRight(BackgroundLayer layer)
    {
        return camera.ScreenToWorldPoint(new Vector3(Screen.width, 0, layer.PositionZ - transform.position.z)).x + (layer.PositionZ * .05f);
    }

    private void OnRestartLevel()
    {
        foreach( BackgroundLayer layer in Layers )
        {
            foreach( GameObject obj in layer.CurrentBackgrounds )
            {
                Destroy( obj );
            }
            layer.CurrentBackgrounds.Clear();
        }
    }
}
