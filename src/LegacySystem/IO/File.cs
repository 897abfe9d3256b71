/*
 * Declares an empty class with only a parameterless constructor.
 */
using System.IO;


namespace LegacySystem.IO
{
    public class File
    {
		public File(){}
	}

}
