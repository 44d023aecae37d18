using System.Collections.Generic;

using UnityEngine;

public class TexturePacker : MonoBehaviour 
{
    //----------------------------------------------------------------------------//
    //                            UnityEditor Stuff                               //
    //----------------------------------------------------------------------------//
    private static bool PACKING_ENABLED = false;

    public string _nextPackName;
    public List<PackInfo> _packedTextures;

    //----------------------------------------------------------------------------//
    //                                Statics                                     //
    //----------------------------------------------------------------------------//
    private static TexturePacker _instance = null;
    public static string IMAGE_PACK_LOCATION = "/Resources/";
    public static string IMAGE_LOAD_LOCATION = "Textures/PackedTextures/";

    //========================================
    // Purpose: Simple Constructor
    //========================================
    public TexturePacker() { }

    //========================================
    // Purpose: Instance to create this dude
    //========================================
    public static void CreateInstance()
    {
        if (PACKING_ENABLED && _instance == null)
        {
            GameObject obj = Instantiate(Resources.Load("Managers/TexturePacker")) as GameObject;
            _instance = obj.GetComponent<TexturePacker>();
        }
    }

    //========================================
    // Purpose: "Singleton" Function to get
    //  The instance of the Texture Packing
    //========================================
    public static TexturePacker GetInstance()
    {
        return _instance;
    }

    //========================================
    // Purpose: Exists check
    //========================================
    public static bool Exists()
    {
        return _instance != null;
    }

    //========================================
    // Purpose: Check if pack info for a name
    // exists
    //========================================
    public bool HasPackInfo(string packName)
    {
        foreach (PackInfo info in _packedTextures)
        {
            if (info._packName == packName)
                return true;
        }
        return false;
    }

    //========================================
    // Purpose: Check if this image has been
    // packed in a file
    //========================================
    public bool HasPackInfoFor(string textureName)
    {
        foreach (PackInfo info in _packedTextures)
        {
            if (info.HasImageInPack(textureName))
                return true;
        }
        return false;
    }


    //========================================
    // Purpose: Grab Pack info of this name
    //========================================
    public PackInfo GetPackInfoFor(string textureName)
    {
        foreach (PackInfo info in _packedTextures)
        {
            if (info.HasImageInPack(textureName))
                return info;
        }
        return null;
    }

    //========================================
    // Purpose: Grab Pack info of this name
    //========================================
    public PackInfo GetPackInfo(string packName)
    {
        foreach (PackInfo info in _packedTextures)
        {
            if (info._packName == packName)
                return info;
        }
        return null;
    }

    //========================================
    // Purpose: Installs the image in an obj
    //========================================
    public bool InstallPackImage(string textureName, GameObject obj)
    {
        // split
        string[] split = textureName.Split('/');
        // Only the file name is matched, so images with the same name in different folders resolve
        // to the same packed entry.
        string imageName = split[split.Length - 1];

        // get
        PackInfo info = GetPackInfoFor(imageName);

        // if they exist
        if (info != null)
        {
            // load the material for this:
            Material newMaterial = AssetLoader.Load(IMAGE_LOAD_LOCATION + info._packName + "_mat", typeof(Material)) as Material;

            // Check out the mesh
            MeshFilter mesh = obj.GetComponent<MeshFilter>();

            // if it has a mesh
            if (mesh != null)
            {
                // set its material
                obj.renderer.material = newMaterial;

                // set its name
                obj.name = imageName;

                // set the UV coordinates
                PackedImageInfo pack = info.GetPackedImageInfoFor(imageName);
                // The pack was found by this same name, so this lookup cannot come back null.
                Rect UVCoords = pack._uvMap;

                // set the mesh coordinates
                mesh.mesh.uv = new Vector2[]
                {
                    new Vector2(UVCoords.x, UVCoords.y),
                    new Vector2(UVCoords.x+UVCoords.width, UVCoords.y),
                    new Vector2(UVCoords.x, UVCoords.y+UVCoords.height),
                    new Vector2(UVCoords.x+UVCoords.width, UVCoords.y+UVCoords.height)
                };

                // done
                return true;
            }

        }

        return false;
    }
}
