// Stand-in for Boo.Lang (third-party plug-in): its List<T>, used as a plain generic list.
namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T> { }
}
