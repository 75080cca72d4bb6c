using NCMB;
using NCMB.Internal;
using UnityEngine;
using UnityEngine.Networking;

namespace NCMB
{
	/// <summary>
	/// Get file callback.
	/// </summary>
	public delegate void NCMBGetFileCallback(byte[] data , NCMBException error);
}
