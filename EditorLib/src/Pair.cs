/*
 * A mutable struct holding two untyped objects; as a value type, each assignment copies both
 * references.
 */
namespace Editor {

  public struct Pair {
    private object obj1, obj2;

    public Pair(object obj1, object obj2) {
      this.obj1 = obj1;
      this.obj2 = obj2;
    }

    public object Obj1 {
      get { return obj1; }
      set { obj1 = value; }
    }

    public object Obj2 {
      get { return obj2; }
      set { obj2 = value; }
    }

  }
}
