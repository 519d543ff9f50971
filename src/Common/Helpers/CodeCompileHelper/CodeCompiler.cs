/*
 * Compiles C# source text with CodeDom's CSharpCodeProvider. Each BuildAssembly call copies the
 * instance's options and referenced assemblies into new CompilerParameters and uses a new
 * provider, so settings can change between calls; the result is the compiled Assembly or an
 * exception listing every compiler error.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.Reflection;
using System.Text;
using Microsoft.CSharp;

namespace DalnoVan.Common.Helpers.CodeCompileHelper
{
    /// <summary>
    /// Compiles C# source into an assembly with the framework's C# compiler.
    /// </summary>
    public class CodeCompiler
    {
        private readonly StringCollection referencedAssemblies = new StringCollection();

        public bool GenerateExecutable { get; set; }

        public bool GenerateInMemory { get; set; }

        public string OutputAssembly { get; set; }

        public StringCollection ReferencedAssemblies
        {
            get { return referencedAssemblies; }
        }

        /// <summary>
        /// The compiled assembly; compile errors throw an InvalidOperationException that lists them.
        /// </summary>
        public Assembly BuildAssembly(string source)
        {
            CompilerParameters parameters = new CompilerParameters
            {
                GenerateExecutable = GenerateExecutable,
                GenerateInMemory = GenerateInMemory,
                OutputAssembly = OutputAssembly
            };
            // Reference entries are passed through unchanged.
            foreach (string reference in referencedAssemblies)
            {
                parameters.ReferencedAssemblies.Add(reference);
            }
            // The provider is disposed after each compile.
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
            {
                CompilerResults results = provider.CompileAssemblyFromSource(parameters, source);
                // Only errors fail the build; warnings are ignored and the assembly is still
                // returned.
                if (results.Errors.HasErrors)
                {
                    StringBuilder errors = new StringBuilder();
                    foreach (CompilerError error in results.Errors)
                    {
                        // CompilerError.ToString gives the file, position, error number and text.
                        errors.AppendLine(error.ToString());
                    }
                    throw new InvalidOperationException(errors.ToString());
                }
                return results.CompiledAssembly;
            }
        }
    }
}
