// Finds the largest set of src/ files that compiles together: compile all, drop every file with an error, repeat.
// usage: Excluded REPO_ROOT REFERENCES_FILE [--report FILE] [--check] [--drop-dead-usings]
// Rewrites the "not compiling yet" group of build/Excluded.props (not with --check); the "kept out" group stays as written.
// The report holds, for each file left out, its errors in the round that dropped it (round 1: its own errors).
using System.Text.RegularExpressions;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

var root = Path.GetFullPath(args[0]);
var refs = File.ReadAllLines(args[1]).Where(l => l.Trim() != "").Select(p => (MetadataReference)MetadataReference.CreateFromFile(p.Trim())).ToList();
var report = args.Length > 3 && args[2] == "--report" ? args[3] : null;
var check = args.Contains("--check");
var dropDeadUsings = args.Contains("--drop-dead-usings");
var propsPath = Path.Combine(root, "build", "Excluded.props");
var props = File.Exists(propsPath) ? File.ReadAllText(propsPath) : "";
var keptMatch = Regex.Match(props, "<ItemGroup Label=\"kept out\">(.*?)</ItemGroup>", RegexOptions.Singleline);
var keptBlock = keptMatch.Success ? keptMatch.Groups[1].Value : "\n  ";
var kept = Regex.Matches(keptBlock, "Remove=\"([^\"]+)\"").Select(m => m.Groups[1].Value).ToHashSet();

var files = Directory.EnumerateFiles(Path.Combine(root, "src"), "*.cs", SearchOption.AllDirectories)
    .Select(f => Path.GetRelativePath(root, f).Replace('\\', '/')).Where(f => !kept.Contains(f)).OrderBy(f => f, StringComparer.Ordinal).ToList();
var popts = new CSharpParseOptions(LanguageVersion.CSharp9);
var trees = files.AsParallel().AsOrdered().Select(f => CSharpSyntaxTree.ParseText(File.ReadAllText(Path.Combine(root, f)), popts, f)).ToList();
var options = new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary, allowUnsafe: true, nullableContextOptions: NullableContextOptions.Disable);
var comp = CSharpCompilation.Create("AllaVex", trees, refs, options);
var excluded = new Dictionary<string, string>();
for (int round = 1; ; round++)
{
    var bad = comp.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error && d.Location.IsInSource)
        .GroupBy(d => d.Location.SourceTree).ToList();
    Console.WriteLine($"round {round}: {comp.SyntaxTrees.Count()} files, {bad.Count} with errors");
    if (bad.Count == 0) break;
    if (dropDeadUsings)
    {
        // A file whose only errors are `using` lines of namespaces that nothing declares needs nothing from them: delete those lines.
        var mended = bad.Where(g => g.All(d => (d.Id == "CS0246" || d.Id == "CS0234")
            && g.Key.GetRoot().FindNode(d.Location.SourceSpan).FirstAncestorOrSelf<Microsoft.CodeAnalysis.CSharp.Syntax.UsingDirectiveSyntax>() is { Alias: null } u
            && u.StaticKeyword.IsKind(SyntaxKind.None))).ToList();
        foreach (var g in mended)
        {
            var dead = g.Select(d => d.Location.GetLineSpan().StartLinePosition.Line).ToHashSet();
            var path = Path.Combine(root, g.Key.FilePath);
            var text = File.ReadAllText(path);
            var newline = text.Contains("\r\n") ? "\r\n" : "\n";
            var fileLines = text.Split(newline).Where((l, i) => !dead.Contains(i));
            File.WriteAllText(path, string.Join(newline, fileLines));
            comp = comp.ReplaceSyntaxTree(g.Key, CSharpSyntaxTree.ParseText(File.ReadAllText(path), popts, g.Key.FilePath));
            Console.WriteLine($"dropped {dead.Count} dead using line(s) in {g.Key.FilePath}");
        }
        if (mended.Count > 0) { round--; continue; }
    }
    foreach (var g in bad) excluded[g.Key.FilePath] = $"round {round}: " + string.Join("\n    ", g.Take(4).Select(d => d.ToString()));
    comp = comp.RemoveSyntaxTrees(bad.Select(g => g.Key));
}
var lines = excluded.Keys.OrderBy(f => f, StringComparer.Ordinal).Select(f => $"    <Compile Remove=\"{f}\" />");
if (!check) File.WriteAllText(propsPath,
    "<Project>\n  <!-- Not compiling yet: files of src/ that fail with what exists (rewritten by build/excluded/run). -->\n" +
    "  <ItemGroup Label=\"not compiling yet\">\n" + string.Join("\n", lines) + (excluded.Count > 0 ? "\n" : "") + "  </ItemGroup>\n" +
    "  <!-- Kept out: a second copy of a class, or another version's class that nothing calls (see README.md). -->\n" +
    "  <ItemGroup Label=\"kept out\">" + keptBlock + "</ItemGroup>\n</Project>\n");
if (report != null) File.WriteAllLines(report, excluded.OrderBy(e => e.Key).Select(e => e.Value));
Console.WriteLine($"compiling: {comp.SyntaxTrees.Count()}, not compiling yet: {excluded.Count}, kept out: {kept.Count}");
