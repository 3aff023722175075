// A stand-in for the maker's database connection type. This client keeps no database: the
// high-score delegates of HighScores take a Connection and are handed none.
namespace Talrorel.Data.ConnectionUtil
{

/**
 * <summary> A database connection; a plain stand-in with no members. </summary>
 */
public class Connection {
} // Connection
} // namespace Talrorel.Data.ConnectionUtil
