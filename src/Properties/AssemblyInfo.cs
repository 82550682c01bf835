using System.Runtime.CompilerServices;

// The tests (tests/Tests.csproj) post through Utility as the screens do.
[assembly: InternalsVisibleTo("Tests")]
