/*
 * Enumerations for button kinds, registry subpages and the five upgrade steps.
 */
namespace QuadaVel.ProPlusUpdater.Model
{
	public enum ButtonType
	{
		Exit,
		Next,
		RegistryNext
	}

	public enum RegistrySubpageType
	{
		MacCode,
		BuyRegistryCode,
		RegistryCode
	}

	public enum UpgradeStep
	{
		Intro,
		Check,
		Registry,
		Upgrade,
		Summary
	}
}
