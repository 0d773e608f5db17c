/*
 * A pool of values kept in keyed groups: Add stores a value in a group, Get hands one out.
 */
namespace Assets.Scripts.Utils
{
    public interface IPool<K, V>
    {
        V Get(K group);

        bool Add(K group, V value);
    }
}
