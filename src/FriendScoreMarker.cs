/*
 * Shows a friend's name at the world x StartX + Score once the player is within ShowDistance +
 * FullSizeDistance of it, growing as the player nears and following the camera at CameraOffset.
 * After the camera passes that x, the marker's parent stays pinned there, turned so its up axis
 * points along +x, and the Line object is shown.
 */
using UnityEngine;

public class FriendScoreMarker : MonoBehaviour {

    public int Score;
    public string Name;

    public SpriteText[] NameText;

    public Vector3 CameraOffset;
    public float ShowDistance;
    public float FullSizeDistance;

    public GameObject Line;

    private void Reset()
    {
    }

    void Awake () {
    
    }

	// Use this for initialization
	void Start () 
    {
        // Places the marker 2 units below the top of an orthographic view, measured from the
        // camera's centre.
        CameraOffset.y = Camera.main.orthographicSize - 2f;
        renderer.enabled = false;
        foreach (SpriteText text in NameText)
        {
            text.gameObject.active = false;
            text.Text = Name;
        }
        Line.active = false;
	}
	
	// Update is called once per frame
	void Update () 
    {
        float worldScore = 0;
        worldScore = Tracker.TrackerInstance.StartX + Score;
        float distance = worldScore - PresidentPlayer.Instance.transform.position.x;

        if (distance > (ShowDistance + FullSizeDistance)) return;
        // Once shown, the marker is never hidden again.
        if (!renderer.enabled)
        {
            renderer.enabled = true;
            foreach (SpriteText text in NameText)
            {
                text.gameObject.active = true;
            }
        }

        // E.g. ShowDistance 20, FullSizeDistance 5 and distance 15 give 1 - 10/20 = 0.5; within 5
        // units the result passes 1 and is held at 1.
        float scale = 1 - ((distance - FullSizeDistance) / ShowDistance);
        if (scale > 1 || scale < 0) scale = 1;
        transform.localScale = new Vector3(scale, scale, 1);
        NameText[0].transform.localScale = new Vector3(scale, scale, 1);
        
        Vector3 pos = Camera.main.transform.position + CameraOffset;
        if (pos.x > worldScore)
        {
            pos.x = worldScore;
            transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector3.right);
            Line.active = true;
        }
        else
        {
            transform.localRotation = Quaternion.identity;
            if (Line.active) Line.active = false;
        }
        transform.parent.position = pos;
	}
}
