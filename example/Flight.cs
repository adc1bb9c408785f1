public static partial class Host
{
	static void BuildFlight() {}
	static void BuildMoonLanding() {}
}
