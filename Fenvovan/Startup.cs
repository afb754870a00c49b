/*
 * Sets up the application's services and request pipeline. ConfigureServices registers the EF Core
 * context, unit of work, AutoMapper, user, mail and query-processor services, and JWT bearer
 * authentication keyed by AppSettings:Secret. Configure first prepares the database, then builds
 * the middleware chain in order. When DatabaseProvider is Sqlite, the context uses
 * UseSqlServerStandIn and the schema is made with EnsureCreated instead of migrations.
 */
using System.Linq;
using System.Reflection;
using System.Text;
using AutoMapper;
using Fenvovan.Api.Common.Email;
using Fenvovan.Data.Access.DAL;
using Fenvovan.Filters;
using Fenvovan.Helpers;
using Fenvovan.Maps;
using Fenvovan.Queries;
using Fenvovan.Service;
using Fenvovan.Stubs;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.Swagger;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using System;

namespace Fenvovan
{
	public class Startup
	{
		public Startup(IConfiguration configuration)
		{
			Configuration = configuration;
		}

		public IConfiguration Configuration { get; }

		private bool UsesStandIn => Configuration["DatabaseProvider"] == "Sqlite";

		// This method gets called by the runtime. Use this method to add services to the container.
		public void ConfigureServices(IServiceCollection services)
		{
			// Services for DAL.
			var connectionString = Configuration.GetConnectionString("con");
			// "DatabaseProvider": "Sqlite" selects the SQL Server stand-in of stubs/.
			services.AddDbContextPool<FenvovanContext>(options => { if (UsesStandIn) options.UseSqlServerStandIn(connectionString); else options.UseSqlServer(connectionString,
				b => b.MigrationsAssembly("Fenvovan")); });
			// The unit of work wraps the request scope's context, so everything resolving
			// IUnitOfWork in one request works on one context instance.
			services.AddScoped<IUnitOfWork>(ctx => new EFUnitOfWork(ctx.GetRequiredService<FenvovanContext>()));
			services.AddScoped<UnitOfWorkFilterAttribute>();

			// The mapper configuration is built once at startup and its single mapper is shared
			// app-wide.
			var config = AutoMapperConfigurator.Configure();
			var mapper = config.CreateMapper();
			services.AddSingleton(x => mapper);
			// Singleton so UserService's in-memory user list survives across requests.
			services.AddSingleton<IUserService, UserService>();
			services.AddTransient<Maps.IAutoMapper, AutoMapperAdapter>();

			// Query related middleware.
			AddQueries(services);

			// Email
			services.Configure<Fenvovan.Api.Common.Email.MailSettings>(Configuration.GetSection("MailSettings"));
			services.AddTransient<IMailService, MailService>();

			// token settings entry in appsettings.json
			services.Configure<AppSettings>(Configuration.GetSection("AppSettings"));
			services.AddControllers();
			services.AddCors();
			services.AddSingleton<Microsoft.AspNetCore.Http.IHttpContextAccessor, Microsoft.AspNetCore.Http.HttpContextAccessor>();
			services.AddAuthentication(x =>
			{
				x.DefaultAuthenticateScheme = "Bearer";
				x.DefaultChallengeScheme = "Bearer";
			})
			.AddJwtBearer(x =>
			{
				x.RequireHttpsMetadata = false;
				x.SaveToken = true;
				// Tokens are checked only for signature and lifetime; issuer and audience are
				// ignored, and a zero ClockSkew rejects a token at its exact expiry instead of
				// after the default five-minute grace.
				x.TokenValidationParameters = new TokenValidationParameters
				{
					ValidateIssuerSigningKey = true,
					IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(Configuration["AppSettings:Secret"])),
					ValidateIssuer = false,
					ValidateAudience = false,
					ClockSkew = TimeSpan.Zero
				};
			});
			services.AddSwaggerGen(c =>
			{
				c.SwaggerDoc("v1", new OpenApiInfo { Title = "Fenvovan", Version = "v1" });
			});
		}

		// This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
		public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
		{
			// Adds services to the API pipeline and ensures our database is created during app startup.
			InitDatabase(app);
			// The exception page and Swagger UI are served only in Development.
			if (env.IsDevelopment())
			{
			
				app.UseDeveloperExceptionPage();
				app.UseSwagger();
				app.UseSwaggerUI(c => c.SwaggerEndpoint("/swagger/v1/swagger.json", "Fenvovan v1"));


			}
			app.UseCors(opt =>
			{
				opt.AllowAnyHeader();
				opt.AllowAnyMethod();
				opt.AllowAnyOrigin();
			});

			app.UseHttpsRedirection();

			// UseAuthorization must sit between UseRouting and UseEndpoints so it sees the
			// selected endpoint's metadata.
			app.UseAuthentication();
			app.UseRouting();
			app.UseAuthorization();
			app.UseMiddleware<JwtMiddleware>();
			app.UseEndpoints(endpoints =>
			{
				endpoints.MapControllers();
			});
		}


		/// <summary>
		/// Sets up the database - applies pending migrations.
		/// </summary>
		private void InitDatabase(IApplicationBuilder app)
		{
			var serviceScopeFactory =
				 app.ApplicationServices.GetRequiredService<IServiceScopeFactory>();

			// The pooled context is a scoped service, so it is resolved inside a short-lived scope
			// disposed once schema work ends.
			using (var serviceScope = serviceScopeFactory.CreateScope())
			{
				var dbContext = serviceScope.ServiceProvider.GetService<FenvovanContext>();
				// EnsureCreated builds the schema straight from the model and ignores migrations;
				// Migrate applies pending migrations. This runs before any request is served, so
				// an exception here stops startup.
				if (UsesStandIn) dbContext.Database.EnsureCreated(); else dbContext.Database.Migrate();
			}
		}
       
		

		/// <summary>
		/// Registers each non-compiler-generated class in ProjectQueryProcessor's namespace as a
		/// scoped service under the first interface it implements. The CompilerGenerated filter
		/// drops classes the compiler emits for lambdas. First() throws InvalidOperationException
		/// at startup if such a class implements no interface.
		/// </summary>
		private static void AddQueries(IServiceCollection services)
		{
			// We find all the classes in the assembly housing example
			// processors and add all related interface implementations.
			var exampleProcessorType = typeof(ProjectQueryProcessor);

			var assembly = exampleProcessorType.GetTypeInfo().Assembly;
			var exampleProcessorTypes = assembly
				.GetTypes()
				.Where(t => t.Namespace == exampleProcessorType.Namespace)
				.Where(t => t.GetTypeInfo().IsClass)
				.Where(t => t.GetTypeInfo().GetCustomAttribute<System.Runtime.CompilerServices.CompilerGeneratedAttribute>() == null)
				.ToArray();

			foreach (var processorType in exampleProcessorTypes)
			{
				var interfaceType = processorType.GetTypeInfo().GetInterfaces().First();
				services.AddScoped(interfaceType, processorType);
			}
		}
	}
}
