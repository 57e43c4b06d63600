/*
 * Rating contract with a single Rate call.
 */
namespace DalraVo.TransportLayer
{
    public interface IRatingSystem
    {
        void Rate();
    }
}
