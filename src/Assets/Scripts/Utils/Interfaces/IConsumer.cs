/*
 * Something that takes values handed to it, such as a bar topped up by the value a cut tree gives.
 */
namespace Assets.Scripts.Utils.Interfaces
{
    public interface IConsumer<T>
    {
        void Accept(T t);
    }
}
