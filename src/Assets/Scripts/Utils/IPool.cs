/*
 * A pool of values kept in keyed groups: Add stores a value in a group, Get hands one out, Size
 * counts the groups and GroupSize the values of one group.
 */
namespace Assets.Scripts.Utils
{
    public interface IPool<K, V>
    {
        V Get(K group);

        bool Add(K group, V value);

        int Size();

        int GroupSize(K group);
    }
}
