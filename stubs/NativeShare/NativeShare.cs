// Stands in for the NativeShare plugin (the phone's share sheet): it logs and keeps every image it was asked to share.
using System.Collections.Generic;
using UnityEngine;

public static class NativeShare
{
    public static readonly List<Texture2D> sharedImages = new List<Texture2D>();

    public static void ShareImage(Texture2D texture)
    {
        Debug.Log("[NativeShare] sharing an image of " + texture.width + " x " + texture.height);
        sharedImages.Add(texture);
    }
}
