// Stands in for the UnityScript runtime (UnityScript.Lang) and Boo's runtime services, which the
// scripts compiled from UnityScript call, so that they run outside the engine.
namespace UnityScript.Lang {
	public class Array : System.Collections.Generic.List<object> {
		public Array (int length) : base(new object[length]) { }
		public int length => Count;
	}

	public static class Extensions {
		public static int get_length (System.Array array) => array.Length;
	}
}

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		public static int NormalizeArrayIndex (System.Array array, int index) => index < 0 ? index + array.Length : index;
	}
}
