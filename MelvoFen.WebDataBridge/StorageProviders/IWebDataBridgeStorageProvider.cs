/*
 * Key-value storage contract through which endpoints test, read and write their cached data.
 */
namespace MelvoFen.WebDataBridge.StorageProviders
{
    public interface IWebDataBridgeStorageProvider
    {
        bool Exists(string endPoint);
        T Read<T>(string endPoint) where T : class;
        void Update(string endpoint, object obj);
    }
}
