// Stand-in for SQL Server, which cannot run on these machines: the program's database on SQLite
// (Microsoft.EntityFrameworkCore.Sqlite), chosen by the setting "DatabaseProvider": "Sqlite". SQLite
// has no stored procedures, so the interceptor below runs the unit of work's procedure calls
// ("calculate_X @p0,@p1,@p2") as the body of that procedure's T-SQL text in the DAL
// (Fenvovan.Data.Access.DAL.StoredProcedures), with the call's parameters bound by position, and adds
// the T-SQL built-in YEAR that the bodies use. It holds no grading logic of its own.
using Fenvovan.Data.Access.DAL;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using System;
using System.Data.Common;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Fenvovan.Stubs
{
    public static class SqlServerStandInExtensions
    {
        public static DbContextOptionsBuilder UseSqlServerStandIn(this DbContextOptionsBuilder options, string connectionString)
        {
            return options.UseSqlite(connectionString).AddInterceptors(new StoredProcedureInterceptor());
        }
    }

    public class StoredProcedureInterceptor : DbCommandInterceptor, IDbConnectionInterceptor
    {
        private static readonly Regex Call = new Regex(@"^\s*(?<name>\w+)\s+(?<args>@\w+(\s*,\s*@\w+)*)\s*$");
        private static readonly Regex Procedure = new Regex(@"^\s*CREATE\s+PROCEDURE\s+\w+\s+(?<params>.*?)\s+AS\s+(?<body>.*)$",
            RegexOptions.Singleline | RegexOptions.IgnoreCase);

        public override InterceptionResult<int> NonQueryExecuting(DbCommand command, CommandEventData eventData, InterceptionResult<int> result)
        {
            RewriteProcedureCall(command);
            return result;
        }

        public override ValueTask<InterceptionResult<int>> NonQueryExecutingAsync(DbCommand command, CommandEventData eventData,
            InterceptionResult<int> result, CancellationToken cancellationToken = default)
        {
            RewriteProcedureCall(command);
            return ValueTask.FromResult(result);
        }

        public void ConnectionOpened(DbConnection connection, ConnectionEndEventData eventData)
        {
            AddFunctions(connection);
        }

        public Task ConnectionOpenedAsync(DbConnection connection, ConnectionEndEventData eventData, CancellationToken cancellationToken = default)
        {
            AddFunctions(connection);
            return Task.CompletedTask;
        }

        private static void AddFunctions(DbConnection connection)
        {
            ((SqliteConnection)connection).CreateFunction("YEAR", (string date) =>
                date == null ? (int?)null : DateTime.Parse(date, CultureInfo.InvariantCulture).Year);
        }

        /// <summary>
        /// Replaces "name @p0,@p1,..." by the body of procedure name, whose parameters take the
        /// call's parameters in their order. Any other command is left as it is.
        /// </summary>
        private static void RewriteProcedureCall(DbCommand command)
        {
            var call = Call.Match(command.CommandText);
            if (!call.Success) return;
            var text = typeof(StoredProcedures).GetField(call.Groups["name"].Value, BindingFlags.Public | BindingFlags.Static)?.GetRawConstantValue() as string;
            if (text == null) return;
            var procedure = Procedure.Match(text);
            var names = Regex.Matches(procedure.Groups["params"].Value, @"@\w+");
            var args = Regex.Matches(call.Groups["args"].Value, @"@\w+");
            for (var i = 0; i < args.Count; i++)
            {
                command.Parameters[args[i].Value].ParameterName = names[i].Value;
            }
            command.CommandText = procedure.Groups["body"].Value;
        }
    }
}
