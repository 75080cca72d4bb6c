using System;
using System.Linq;
using NCMB;
using NCMB.Internal;
using UnityEngine;
using UnityEngine.Networking;

namespace NCMB{
	/// <summary>
	/// Delegate used to handle callbacks with token, ErrorCode object from asynchronous method calls.
	/// </summary>
	public delegate void NCMBGetTokenCallback (string token, NCMBException error);

}
