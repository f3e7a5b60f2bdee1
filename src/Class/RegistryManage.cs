/*
 * Declares an empty class with no members.
 */
namespace QuadaVel.ProPlusUpdater.Class
{
	public class RegistryManage
	{
	}
}
