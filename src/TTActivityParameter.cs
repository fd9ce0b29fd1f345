/*
 * Abstract base for screen argument objects; its protected constructor allows only derived types.
 */
namespace VelreVo
{
    public abstract class TTActivityParameter
    {
        protected TTActivityParameter()
        {
        }
    }
}
