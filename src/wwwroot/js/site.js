// Posts what the pages send: JSON, or form data where a FormData is given. A JSON answer shows its
// message and follows its URL; an HTML answer (the cart, or a script that moves the browser)
// replaces the block of the given id, and its scripts run.
async function send(url, body, target) {
    const options = { method: 'POST' };
    if (body instanceof FormData) {
        options.body = body;
    } else if (body !== undefined) {
        options.headers = { 'Content-Type': 'application/json' };
        options.body = JSON.stringify(body);
    }
    const response = await fetch(url, options);
    if (response.redirected) {
        window.location.href = response.url;
        return null;
    }
    if ((response.headers.get('Content-Type') || '').includes('json')) {
        const json = await response.json();
        const result = json && json.result !== undefined ? json.result : json;
        document.getElementById('message').textContent = (result && result.message) || '';
        if (json && json.url) {
            window.location.href = json.url;
        }
        return json;
    }
    const box = document.getElementById(target || 'cart') || document.body.appendChild(document.createElement('div'));
    box.innerHTML = await response.text();
    box.querySelectorAll('script').forEach(old => {
        const script = document.createElement('script');
        script.textContent = old.textContent;
        old.replaceWith(script);
    });
    return null;
}

// Fills a block with a partial view.
async function load(url, id) {
    document.getElementById(id).innerHTML = await (await fetch(url)).text();
}

function formJson(form) {
    return Object.fromEntries(new FormData(form));
}

function checkedValues(form, name) {
    return [...form.querySelectorAll('[name="' + name + '"]:checked')].map(input => input.value);
}
