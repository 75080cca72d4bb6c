/*
 * A single field change: it can be encoded, merged into an earlier change, and applied to a value.
 */
using NCMB;

namespace NCMB.Internal {
	internal interface INCMBFieldOperation
  {
		object Encode();
    	INCMBFieldOperation MergeWithPrevious (INCMBFieldOperation previous);
    	object Apply (object oldValue, NCMBObject obj, string key);
	}
}
