using UnityEngine;

public class DomainValidator : MonoBehaviour
{
    private string _validDomain = "www.gamestudio.example";
    private string _redirectDomain = "http://www.gamestudio.example";
	
	public void Start()
	{
        doneValidating();
	}
	
	private void validate()
	{
        // redirect to our real domain if we are being piggybacked
        Application.ExternalEval("if(document.location.host != '" + _validDomain + "') { document.location='" + _redirectDomain + "'; }");
        
        // we need to wait a sec to see if the redirect happens. No good way to know since the js can run at any time
        // so we use Invoke and doneValidating below will take care of dying after 1 second if everything ran smoothly
        Invoke("doneValidating", 1);
	}

    /// <summary>
    /// Invoke finds this method by its name string, so renaming it silently breaks the delayed
    /// call.
    /// </summary>
    private void doneValidating()
    {
        // Removes the whole GameObject, not just this component.
        Destroy(gameObject);
    }
}
