namespace BrataRen.Farmest
{
	public static class TutorialJsonParser
	{
		// Data/tutorial holds its values as they are, so the text needs no substitution from the ui context.
		public static string Parse (BrataRen.DataBinding.Core.Context uiContext, string json)
		{
			return json;
		}
	}
}
