/*
 * Memberless body that SubmitFeedback posts without authentication as {}.
 */
namespace Grunt.Api.Models.Support;

public sealed record SubmitFeedbackRequest;
