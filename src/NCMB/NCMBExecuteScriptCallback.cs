using System;
using NCMB;
using NCMB.Internal;
using UnityEngine;
using UnityEngine.Networking;
namespace NCMB
{
	/// <summary>
	/// Delegate for executeScript
	/// </summary>
	public delegate void NCMBExecuteScriptCallback(byte[] data,NCMBException error);
}
