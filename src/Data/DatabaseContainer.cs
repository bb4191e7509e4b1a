/*
 * Base for data containers: Load is required, Initialise optional.
 */
namespace Data
{
	public abstract class DatabaseContainer
	{
		public DatabaseContainer()
		{}
		
		protected string TextResource { get; set; }
		
		public abstract void Load();
		public virtual void Initialise()
		{}
	}
}
