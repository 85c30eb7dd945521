/*
 * Lets an implementer return an instance of class type T.
 */
namespace MelmeLin.Admin.Interfaces.Entities.Linq
{
    public interface ILinqInheritor<T> where T: class 
    {
        T ToLinqImpl();
    }
}
