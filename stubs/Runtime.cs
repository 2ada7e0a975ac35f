// Stands in for the UnityScript runtime's Array (UnityScript.Lang), which Inventory uses, so that
// it runs outside the engine.
namespace UnityScript.Lang {
	public class Array : System.Collections.Generic.List<object> {
		public Array (int length) : base(new object[length]) { }
		public int length => Count;
	}
}
