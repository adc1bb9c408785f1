public static partial class Host
{
	static void BuildLaboratory() {}
	static void BuildFlight() {}
	static void BuildMoonLanding() {}
}
