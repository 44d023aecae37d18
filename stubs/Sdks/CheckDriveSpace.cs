// Stand-in for the free-space plugin (not the plugin): real free space of the folder asked, from System.IO.DriveInfo.
using System.IO;

public static class CheckDriveSpace
{
	/// <summary>
	/// Free bytes available to this process on the file system holding path. A folder that does not
	/// exist yet is measured at its nearest existing parent (where it would be made); 0 when even
	/// that cannot be read.
	/// </summary>
	public static decimal getAvailableSpaceInBytes(string path)
	{
		try
		{
			string dir = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
			while (dir != null && !Directory.Exists(dir))
			{
				dir = Path.GetDirectoryName(dir);
			}
			if (dir == null)
			{
				return 0m;
			}
			return new DriveInfo(dir).AvailableFreeSpace;
		}
		catch (System.Exception)
		{
			return 0m;
		}
	}

	/// <summary>The machine's drives (mount points), ready or not.</summary>
	public static DriveInfo[] getDrives()
	{
		return DriveInfo.GetDrives();
	}
}
