/*
 * Serializable records describing texture packs: each PackInfo names a pack and lists its images
 * with the UV rectangle each occupies.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PackInfo
{
    public string _packName;
    public List<PackedImageInfo> _packedImages;

    /// <summary>
    /// Linear search by exact name, where the first match wins; GetPackedImageInfoFor returns null
    /// when nothing matches.
    /// </summary>
    public bool HasImageInPack(string imageName)
    {
        foreach (PackedImageInfo packedImage in _packedImages)
        {
            if (packedImage._imageName == imageName)
                return true;
        }
        return false;
    }

    public PackedImageInfo GetPackedImageInfoFor(string imageName)
    {
        foreach (PackedImageInfo packedImage in _packedImages)
        {
            if (packedImage._imageName == imageName)
                return packedImage;
        }
        return null;
    }

    public void ClearPacked()
    {
        // A null list is accepted here and left null.
        if (_packedImages != null)
        {
            _packedImages.Clear();
        }
    }
}

[System.Serializable]
public class PackedImageInfo
{
    public string _imageName;
    public Rect _uvMap;
}
