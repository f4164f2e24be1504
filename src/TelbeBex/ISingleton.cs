/*
 * Declares paired setup and teardown calls for a singleton-style object.
 */
namespace TelbeBex
{
    public interface ISingleton
    {
        void Initialize();
        void Uninitialize();
    }
}
