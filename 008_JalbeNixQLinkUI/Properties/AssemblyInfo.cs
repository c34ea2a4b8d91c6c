using System.Runtime.CompilerServices;

// The tests check the roll list filter through the internal members its grid calls.
[assembly: InternalsVisibleTo("TubeScan.Tests")]
