using System;
using System.Collections.Generic;
using NCMB.Internal;

namespace NCMB
{
	/// <summary>
	/// Delegate used to handle callbacks with NCMBException,NCMBObject objects from asynchronous method calls.
	/// </summary>
	public delegate void NCMBGetCallback<T>(T obj , NCMBException error) ;
	/// <summary>
	/// Delegate used to handle callbacks with NCMBException,int value from asynchronous method calls.
	/// </summary>
	public delegate void NCMBCountCallback(int count , NCMBException error) ;
	/// <summary>
	/// Delegate used to handle callbacks with NCMBException,NCMBObject-List objects from asynchronous method calls.
	/// </summary>
	public delegate void NCMBQueryCallback<T>(List<T> objects , NCMBException error) ;
}
