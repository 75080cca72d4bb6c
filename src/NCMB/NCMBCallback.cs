using System;
using NCMB.Internal;
using UnityEngine.Networking;

namespace NCMB
{
	/// <summary>
	/// Delegate used to handle callbacks with NCMBException objects from asynchronous method calls.
	/// </summary>
	public delegate void NCMBCallback(NCMBException error);
}
