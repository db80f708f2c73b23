// Stand-in for the namespace Stores (an outside store product the files only import; nothing of it is used).
namespace Stores
{
	public enum StoreType
	{
	}
}
