namespace NCMB.Internal {
	/// <summary>
	/// HTTP methods used for requests.
	/// </summary>
	internal enum ConnectType
	{
		/// <summary>
		/// Implicit numbering gives GET 0, POST 1, PUT 2 and DELETE 3.
		/// </summary>
		GET,
		POST,
		PUT,
		DELETE
	}
}
