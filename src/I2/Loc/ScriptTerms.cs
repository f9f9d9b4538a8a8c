/*
 * Holds localization term keys as constants; the nested classes mirror the slash-separated
 * category paths of the terms.
 */
namespace I2.Loc
{
    public static class ScriptTerms {
		public const string Hello = "Hello"; 
		public static class Test {
			public const string Test_Close = "Test/Test.Close"; 
		}
		public static class Test_Test2 {
			public const string Test_Wait = "Test/Test2/Test.Wait"; 
		}
    }
}
