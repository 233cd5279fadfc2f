/*
 * Plain data holder for an action entry: command id, optional background colour, image, text and
 * delete flag.
 */
namespace jalrofen.view
{
	using Drawing = jalrofen.drawing;
	using jalrofen.system;
	using jalrofen.vectors;

	class ContextAction
	{
		public string commandId {get; set;}
		public Drawing.color? backgroundColor {get; set;}
		public Drawing.Bitmap image {get; set;}
		public string text {get; set;}
		public bool isDelete {get; set;}
	}
}
