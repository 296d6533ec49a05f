// Stand-in for the UnityEngine.Purchasing.Security namespace of Unity IAP. Not the real library: the game
// only imports the namespace, so it holds one plain type and no receipt checking.
using System;

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
	}
}
