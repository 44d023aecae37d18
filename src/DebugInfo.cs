/*
 * Collects size records for each texture during play and writes them to a numbered text file when
 * the application quits. GetInstance lazily creates a GameObject that survives scene loads, adds
 * this component and initializes it, reading and incrementing a run counter from PlayerPrefs.
 * AddTexureInfo keeps one TextureInfo per texture name and appends each reported requested and
 * device size to it. On quit the counter is saved, and GenerateTextureString splits the records
 * into flagged and unflagged lists. It sorts each list by deviation before the text is written
 * out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DebugInfo : MonoBehaviour
{
  private Dictionary<string, TextureInfo> _textureInformation;

  private static DebugInfo _instance;
  private int _id;
 
  public static DebugInfo GetInstance()
  {
    if (_instance == null)
    {
      GameObject g = new GameObject("DebugInfo");
      GameObject.DontDestroyOnLoad(g);

      _instance = g.AddComponent<DebugInfo>();
      _instance.Initialize();
    }

    return _instance;
  }

  public void Initialize()
  {
    // A stored value of 4 gives _id 5, which is saved on quit, so the next run writes file 6.
    _id = PlayerPrefs.GetInt("DebugInfo_id", 0) + 1;
    _textureInformation = new Dictionary<string, TextureInfo>();
  }

  public void AddTexureInfo(string textureName, int width, int height, int setWidth, int setHeight, int actualWidth, int actualHeight)
  {
    // The original width and height are kept only from the first call for a name; later calls just
    // add sizes.
    if (_textureInformation.ContainsKey(textureName) == false)
    {
      TextureInfo newInfo = ScriptableObject.CreateInstance<TextureInfo>();
      newInfo.Init();
      newInfo._textureName = textureName;
      newInfo._width = width;
      newInfo._height = height;

      _textureInformation.Add(textureName, newInfo);
    }
      
    TextureInfo info = _textureInformation[textureName];
    info.AddSize(new Vector2(setWidth, setHeight));
    info.AddDeviceSize(new Vector2(actualWidth, actualHeight));
  }

  private string GenerateTextureString()
  {
    List<TextureInfo> flagged = new List<TextureInfo>();
    List<TextureInfo> unflagged = new List<TextureInfo>();
    
    foreach (TextureInfo info in _textureInformation.Values)
    {
      if (info.IsFlagged() == true)
      {
        flagged.Add(info);
      }
      else
      {
        unflagged.Add(info);
      }
    }
    
    string retVal = "------ Texture Debug Info -----\n";
    retVal += " Screen width: " + Screen.width + "  height: " + Screen.height + "\n";

    flagged.Sort(new TexInfoSorter());
    unflagged.Sort(new TexInfoSorter());

    retVal += "------ FLAGGED -----\n\n";
    foreach (TextureInfo info in flagged)
    {
      retVal += info.ToString();
    }

    retVal += "------ UNFLAGGED TEXTURES -----\n\n";
    foreach (TextureInfo info in unflagged)
    {
      retVal += info.ToString();
    }
    
    return retVal;
  }

  public void OnApplicationQuit()
  {
    PlayerPrefs.SetInt("DebugInfo_id", _id);

    string content = GenerateTextureString();
    
    // The relative path is resolved against the process working directory.
    string path = "Assets/Resources/DebugFiles/TextureInformation" + _id + ".txt";
    
    StreamWriter writer = File.CreateText(path);
    writer.Write(content);
    writer.Close();
  }

  private class TexInfoSorter : IComparer<TextureInfo>
  {
    public int Compare(TextureInfo a, TextureInfo b)
    {
      // Each record is ranked by the smaller of its two deviation components, and the lists sort
      // in ascending order of that value.
      Vector2 devAVec = a.GetDeviation(false);
      float devA = Mathf.Min(devAVec.x, devAVec.y);

      Vector2 devBVec = b.GetDeviation(false);
      float devB = Mathf.Min(devBVec.x, devBVec.y);

      if (devA > devB)
        return 1;

      if (devA < devB)
        return -1;

      return 0;
    }
  }
}
