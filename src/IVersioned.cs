namespace Talrorel.Misc.VCS
{

/**
 * <summary> An object that reports the version control system tag of its source. </summary>
 */
public interface IVersioned {
	/**
	 * <summary> A string containing a version control system tag. </summary>
	 */
	string VCSTag { get; }
} // IVersioned
} // namespace Talrorel.Misc.VCS
