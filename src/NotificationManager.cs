/*
 * Holds a static reference to the active manager and plays every pickup notification set in the
 * inspector for a given modifier.
 */
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
    public ModifierToNotification[] Notifications;

    public static NotificationManager Instance { get; private set; }

    void Start()
    {
        // Set in Start, so calls made before this object's Start find no instance from it.
        Instance = this;
    }

    public void PlayNotification(PlayerModifiers.Modifiers modifier)
    {
        foreach (ModifierToNotification modToNot in Notifications)
        {
            // Every entry that matches plays, so a modifier listed twice shows two notifications.
            if (modToNot.Modifier == modifier) modToNot.Notification.Play();
        }
    }
}

[System.Serializable]
public class ModifierToNotification
{
    public PlayerModifiers.Modifiers Modifier;
    public PickupNotification Notification;
}
