/*
 * Declares the sealed JsonConfigStore type in the persistence namespace, importing
 * System.Text.Json; the class has no members.
 */
using System.Text.Json;

namespace FD2Configuration.Persistence;

public sealed class JsonConfigStore
{
}
