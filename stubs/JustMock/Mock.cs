// Stand-in for Telerik JustMock, written for this project's tests: only the members they call.
// An arrangement replaces the member its expression names at run time through Lib.Harmony;
// ReturnsCollection hands back a Castle.Core proxy of the member's type that queries a list.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Castle.DynamicProxy;
using HarmonyLib;

namespace Telerik.JustMock {
	/// <summary>Only NonMocked is served: the static constructor is never replaced.</summary>
	public enum StaticConstructor {
		NonMocked
	}

	public static class Arg {
		/// <summary>Inside an arrangement, matches any argument.</summary>
		public static T IsAny<T>() {
			return default(T);
		}
	}

	public class Arrangement {
		internal object Instance;
		internal object[] Args;
		internal object Value;
	}

	public class Arrangement<T> : Arrangement {
		/// <summary>The arrangement applies to every instance, not only the one its expression names.</summary>
		public Arrangement<T> IgnoreInstance() {
			Instance = null;
			return this;
		}

		public void Returns(T value) {
			Value = value;
		}
	}

	public static class Mock {
		private static readonly Harmony harmony = new Harmony("LegacyCodeTesting.JustMock");
		private static readonly Dictionary<MethodBase, List<Arrangement>> arrangements = new Dictionary<MethodBase, List<Arrangement>>();
		private static readonly HashSet<MethodBase> staticallyMocked = new HashSet<MethodBase>();
		private static readonly object anyArgument = new object();

		/// <summary>
		/// Replaces the method or property that the expression names, for the instance it names and
		/// for calls whose arguments equal the arranged ones; the latest matching arrangement wins.
		/// </summary>
		public static Arrangement<T> Arrange<T>(Expression<Func<T>> expression) {
			var call = expression.Body as MethodCallExpression;
			var member = expression.Body as MemberExpression;
			MethodInfo method = call != null ? call.Method : ((PropertyInfo)member.Member).GetMethod;
			Expression target = call != null ? call.Object : member.Expression;
			IEnumerable<Expression> args = call != null ? call.Arguments : Enumerable.Empty<Expression>();
			var arrangement = new Arrangement<T> {
				Instance = target == null ? null : Evaluate(target),
				Args = args.Select(a => a is MethodCallExpression m && m.Method.DeclaringType == typeof(Arg) ? anyArgument : Evaluate(a)).ToArray()
			};
			Patch(method);
			arrangements[method].Add(arrangement);
			return arrangement;
		}

		/// <summary>Every static method of the type that is not arranged returns its type's default.</summary>
		public static void SetupStatic(Type type, StaticConstructor staticConstructor) {
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				staticallyMocked.Add(method);
				Patch(method);
			}
		}

		private static object Evaluate(Expression expression) {
			return Expression.Lambda(expression).Compile().DynamicInvoke();
		}

		private static void Patch(MethodInfo method) {
			if (!arrangements.ContainsKey(method)) {
				arrangements[method] = new List<Arrangement>();
				harmony.Patch(method, prefix: new HarmonyMethod(typeof(Mock).GetMethod(nameof(Prefix), BindingFlags.Static | BindingFlags.NonPublic)));
			}
		}

		private static bool Prefix(MethodBase __originalMethod, object __instance, object[] __args, ref object __result) {
			Arrangement match = arrangements[__originalMethod].LastOrDefault(a =>
				(a.Instance == null || a.Instance == __instance)
				&& a.Args.Zip(__args, (arranged, actual) => arranged == anyArgument || Equals(arranged, actual)).All(equal => equal));
			if (match == null && !staticallyMocked.Contains(__originalMethod)) {
				return true;
			}
			Type returnType = ((MethodInfo)__originalMethod).ReturnType;
			__result = match?.Value ?? (returnType.IsValueType ? Activator.CreateInstance(returnType) : null);
			return false;
		}
	}
}

namespace Telerik.JustMock.Helpers {
	public static class CollectionHelper {
		/// <summary>The member returns an object of its own type that queries the collection in memory.</summary>
		public static void ReturnsCollection<TReturn, TElement>(this Arrangement<TReturn> arrangement, IEnumerable<TElement> collection) {
			var interceptor = new QueryInterceptor { Query = collection.AsQueryable() };
			arrangement.Returns((TReturn)new ProxyGenerator().CreateClassProxy(typeof(TReturn), new[] { typeof(IQueryable<TElement>) }, interceptor));
		}
	}

	/// <summary>Calls through the proxy's query interfaces go to the in-memory query; the rest run as written.</summary>
	internal class QueryInterceptor : IInterceptor {
		internal IQueryable Query;

		public void Intercept(IInvocation invocation) {
			if (invocation.Method.DeclaringType.IsInstanceOfType(Query)) {
				invocation.ReturnValue = invocation.Method.Invoke(Query, invocation.Arguments);
			} else {
				invocation.Proceed();
			}
		}
	}
}
