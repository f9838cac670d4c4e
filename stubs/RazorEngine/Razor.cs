// Stand-in for RazorEngine (not served by any registry): Razor.Parse turns a template into C# with
// System.Web.Razor (package Microsoft.AspNet.Razor), compiles it with CodeDom and runs it on the
// model. The template's class derives from TemplateBase<T>: the model is `Model`, written values are
// HTML-encoded unless they are a RawString (`@Raw(...)`).
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Security;
using System.Web.Razor;
using Microsoft.CSharp;
using RazorEngine.Templating;
using RazorEngine.Text;

namespace RazorEngine
{
    public static class Razor
    {
        // 编译过的模板，按模板文本和模型类型缓存
        private static readonly Dictionary<string, Type> _compiled = new Dictionary<string, Type>();

        // 用模型运行模板，返回生成的文本；模板有错时抛出 InvalidOperationException
        public static string Parse<T>(string razorTemplate, T model)
        {
            string key = typeof(T).FullName + "\n" + razorTemplate;
            Type type;
            lock (_compiled)
            {
                if (!_compiled.TryGetValue(key, out type))
                {
                    type = Compile(razorTemplate, typeof(T), "Template" + _compiled.Count);
                    _compiled.Add(key, type);
                }
            }
            TemplateBase<T> template = (TemplateBase<T>)Activator.CreateInstance(type);
            template.Model = model;
            template.Execute();
            return template.ToString();
        }

        private static Type Compile(string razorTemplate, Type modelType, string className)
        {
            RazorEngineHost host = new RazorEngineHost(new CSharpRazorCodeLanguage())
            {
                DefaultBaseClass = "RazorEngine.Templating.TemplateBase<" + modelType.FullName.Replace('+', '.') + ">",
                DefaultNamespace = "RazorEngine.Compiled",
                DefaultClassName = className
            };
            foreach (string ns in new[] { "System", "System.Collections.Generic", "System.Linq" })
            {
                host.NamespaceImports.Add(ns);
            }
            GeneratorResults generated = new RazorTemplateEngine(host).GenerateCode(new StringReader(razorTemplate));
            if (!generated.Success)
            {
                throw new InvalidOperationException(string.Join("; ", generated.ParserErrors.Select(e => e.ToString())));
            }

            // 引用：模型和模板基类所在程序集，以及它们用到的已加载程序集
            CompilerParameters parameters = new CompilerParameters { GenerateInMemory = true };
            parameters.ReferencedAssemblies.Add("System.dll");
            parameters.ReferencedAssemblies.Add("System.Core.dll");
            foreach (string path in AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a.Location.Length > 0 && !a.GlobalAssemblyCache)
                .GroupBy(a => a.GetName().Name).Select(g => g.First().Location))
            {
                parameters.ReferencedAssemblies.Add(path);
            }
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
            {
                CompilerResults results = provider.CompileAssemblyFromDom(parameters, generated.GeneratedCode);
                if (results.Errors.HasErrors)
                {
                    throw new InvalidOperationException(string.Join("; ", results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).Select(e => e.ToString())));
                }
                return results.CompiledAssembly.GetType(host.DefaultNamespace + "." + className);
            }
        }
    }
}

namespace RazorEngine.Templating
{
    // 模板基类：生成的类重写 Execute，用 Write/WriteLiteral 写出
    public abstract class TemplateBase<T>
    {
        private readonly StringBuilder _output = new StringBuilder();

        public T Model { get; set; }

        public abstract void Execute();

        // 写出值：RawString 原样，其余 HTML 编码（不用 System.Web 的编码：Mono 下它会把程序的配置换成 web.config）
        public void Write(object value)
        {
            RawString raw = value as RawString;
            _output.Append(raw != null ? raw.ToString() : SecurityElement.Escape(Convert.ToString(value)));
        }

        public void WriteLiteral(string literal)
        {
            _output.Append(literal);
        }

        // 不编码的文本
        public RawString Raw(string rawString)
        {
            return new RawString(rawString);
        }

        public override string ToString()
        {
            return _output.ToString();
        }
    }
}

namespace RazorEngine.Text
{
    // 写出时不做 HTML 编码的字符串
    public class RawString
    {
        private readonly string _value;

        public RawString(string value)
        {
            _value = value;
        }

        public override string ToString()
        {
            return _value;
        }
    }
}
