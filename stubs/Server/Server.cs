// Stand-in for the company's API: answers the employees of empleados.json and keeps the punches it
// receives in memory. It listens at http://localhost:5080, the address in App.xaml, unless --urls
// names another.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

/// <summary>
/// Hosts a minimal web app that looks up employees, read once from empleados.json, by access code
/// and phone, and adds each accepted punch's query string to the shared Punches list, which the
/// tests read and clear.
/// </summary>
public static class Server
{
    record Empleado(int EmpleadoId, string Nombre, string Apellido, string CodigoAcceso, string Telefono, int CasetaId);

    public static readonly List<IQueryCollection> Punches = new List<IQueryCollection>();

    public static WebApplication Create(params string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (builder.Configuration["urls"] == null)
        {
            builder.WebHost.UseUrls("http://localhost:5080");
        }
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var app = builder.Build();
        var empleados = JsonSerializer.Deserialize<Empleado[]>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "empleados.json")));

        app.MapGet("/api/Empleados/GetUserByCodigoAcceso", (string codigoAcceso, string telefono) =>
        {
            var empleado = empleados.FirstOrDefault(e => e.CodigoAcceso == codigoAcceso && e.Telefono == telefono);
            return empleado == null ? Results.NotFound() : Results.Json(new { empleado.EmpleadoId, empleado.Nombre, empleado.Apellido, empleado.CasetaId });
        });

        app.MapPost("/api/Punchado/PostOrPutPunchadoByEmpleadoID", (HttpRequest request, int empleadoId) =>
        {
            var empleado = empleados.FirstOrDefault(e => e.EmpleadoId == empleadoId);
            if (empleado == null)
            {
                return Results.Content("Empleado no encontrado.", statusCode: 404);
            }
            lock (Punches)
            {
                Punches.Add(request.Query);
            }
            Console.WriteLine("Punchado de " + empleado.Nombre + " " + empleado.Apellido + ": " + string.Join(", ", request.Query.Select(q => q.Key + "=" + q.Value)));
            return Results.Ok();
        });
        return app;
    }

    public static void Main(string[] args)
    {
        Create(args).Run();
    }
}
